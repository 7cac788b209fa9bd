/*
 * One communication log entry as text: the internal and external requests and responses, each with
 * its own log time, plus a long Id and a nullable PWMSId.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.CommnuicationLogMessages
{
    public class CommunicationLogOuterFileData
    {
        public string ExternalReq { get; set; }
        public string ExternalRequestLogDateTime { get; set; }
        public string ExternalRes { get; set; }
        public string ExternalResponseLogDateTime { get; set; }
        public long Id { get; set; }
        public string InternalReq { get; set; }
        public string InternalRequestLogDateTime { get; set; }
        public string InternalRes { get; set; }
        public string InternalResponseLogDateTime { get; set; }
        public int? PWMSId { get; set; }
    }
}
