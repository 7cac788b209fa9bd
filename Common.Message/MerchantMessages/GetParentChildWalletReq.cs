/*
 * Request message keyed by MerchantRefId, with nullable bank and branch ids left null when not
 * given, and an IsUnThemedEnabled flag.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages
{
    public class GetParentChildWalletReq : TransformRequestBase
    {
        public long? BankId { get; set; }
        public long? MerchantBranchId { get; set; }
        public int MerchantRefId { get; set; }
        public bool IsUnThemedEnabled { get; set; }
    }
}
