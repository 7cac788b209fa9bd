/*
 * Request for one host, which can be given by HostId, HostName or HostRefId; int members left
 * unset read as zero.
 */
using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.HostMessages
{
    public class FetchHostReq : TransformRequestBase
    {
        public int HostId { get; set; }
        public string HostName { get; set; }
        public int HostRefId { get; set; }
    }
}
