/*
 * Paged host search request: a name filter, then HostId and IsGateway as nullables, so they can be
 * left unset rather than sent as 0 or false, plus DisplayStart and DisplayLength paging values.
 */
using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.HostMessages
{
    public class SearchHostReq : TransformRequestBase
    {
        public string HostName { get; set; }
        public int? HostId { get; set; }
        public bool? IsGateway { get; set; }
        public int DisplayStart { get; set; }
        public int DisplayLength { get; set; }
    }
}
