/*
 * Request carrying a Host and its list of HostBINs, so both travel in one save message.
 */
using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.HostMessages
{
    public class SaveHostReq : TransformRequestBase
    {
        public Host Host { get; set; }
        public List<HostBINs> HostBINs { get; set; }
    }
}
