/*
 * Lists inventory terminals, filtered by a nullable MerchantRefId and an IsForDeploy flag that
 * defaults to false.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class FetchAllInventoryTerminalReq : TransformRequestBase
    {
        public bool IsForDeploy { get; set; }
        public int? MerchantRefId { get; set; }
    }
}
