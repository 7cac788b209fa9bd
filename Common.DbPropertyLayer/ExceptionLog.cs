/*
 * Records one exception: its message, type, stack trace, inner exception and source, with the
 * client address, time and communication log it belongs to.
 */
using System;

namespace Common.DbPropertyLayer
{
    public class ExceptionLog
    {
        public long Id { get; set; }
        public string Message { get; set; }
        public string ExceptionType { get; set; }
        public string StackTrace { get; set; }
        public long CommunicationLogId { get; set; }
        public string ClientIpAddress { get; set; }
        /// <summary>
        /// The property is named like its type; C# allows this, and inside the class the name still
        /// reaches the DateTime type's static members.
        /// </summary>
        public DateTime DateTime { get; set; }
        public int? FileIndex { get; set; }
        public string InnerException { get; set; }
        public string Source { get; set; }
        public int TotalCount { get; set; }
    }
}
