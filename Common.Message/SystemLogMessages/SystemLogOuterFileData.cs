/*
 * One log entry as an ID, its EventData text and a nullable EventDateTime.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.SystemLogMessages
{
    public class SystemLogOuterFileData
    {
        public long ID { get; set; }
        public string EventData { get; set; }
        public DateTime? EventDateTime { get; set; }
    }
}
