/*
 * Carries one system log search row with its event type codes, event data and TotalCount. Its
 * DateTime property hides the System.DateTime type by name within the class.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class SearchSystemLog
    {
        public DateTime? DateTime { get; set; }
        public string EventData { get; set; }
        public int EventSubType { get; set; }
        public int EventType { get; set; }
        public int? FileIndex { get; set; }
        public long ID { get; set; }
        public long? ParentEventLogId { get; set; }
        public int TotalCount { get; set; }
    }
}
