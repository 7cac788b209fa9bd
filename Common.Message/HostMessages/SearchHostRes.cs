/*
 * Search response: one page of hosts in Hosts, with TotalCount held apart from that list's length.
 */
using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.HostMessages
{
    public class SearchHostRes : TransformResponseBase
    {
        public List<Host> Hosts { get; set; }
        public int TotalCount { get; set; }
    }
}
