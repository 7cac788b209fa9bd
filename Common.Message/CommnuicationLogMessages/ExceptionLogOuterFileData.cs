/*
 * One exception log entry as text: type, message, source, stack trace and inner exception, keyed
 * by a long Id.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.CommnuicationLogMessages
{
    public class ExceptionLogOuterFileData
    {
        public string ExceptionType { get; set; }
        public long Id { get; set; }
        public string InnerException { get; set; }
        public string Message { get; set; }
        public string Source { get; set; }
        public string StackTrace { get; set; }
    }
}
