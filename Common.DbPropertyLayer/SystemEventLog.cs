/*
 * Holds one logged system event: its message, its event type as a string, and its creation date.
 */
using System;

namespace Common.DbPropertyLayer
{
    public class SystemEventLog
    {
        public long Id { get; set; }
        public string Message { get; set; }
        public string EventType { get; set; }
        public DateTime CreationDate { get; set; }
    }
}
