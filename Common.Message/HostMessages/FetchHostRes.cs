/*
 * Response carrying one Host together with a list of HostBINs records returned alongside it.
 */
using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.HostMessages
{
    public class FetchHostRes : TransformResponseBase
    {
        public Host Host { get; set; }
        public List<HostBINs> HostBINsList { get; set; }
    }
}
