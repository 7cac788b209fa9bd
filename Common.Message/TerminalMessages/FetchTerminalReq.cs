/*
 * Fetches terminal NodeId; IncludeAllowedMerchants and IsFromDetails are flags that default to
 * false, so they are off unless set.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class FetchTerminalReq : TransformRequestBase
    {
        public bool IncludeAllowedMerchants { get; set; }
        public bool IsFromDetails { get; set; }
        public long NodeId { get; set; }
    }
}
