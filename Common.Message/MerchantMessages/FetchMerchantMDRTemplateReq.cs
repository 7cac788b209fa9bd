/*
 * Request message carrying three non-nullable integer ids; any left unset defaults to zero rather
 * than null.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages
{
    public class FetchMerchantMDRTemplateReq : TransformRequestBase
    {
        public int BankMDRTemplateId { get; set; }
        public int MerchantSettlementId { get; set; }
        public int TerminalTypeId { get; set; }
    }
}
