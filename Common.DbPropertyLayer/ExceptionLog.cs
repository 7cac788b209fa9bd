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
        public DateTime CreationDate { get; set; }
    }
}
