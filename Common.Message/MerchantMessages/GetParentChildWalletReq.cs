using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages
{
    public class GetParentChildWalletReq : TransformRequestBase
    {
        public string BankId { get; set; }
        public bool IsForExport { get; set; }
        public string MerchantBranchId { get; set; }
        public string MerchantRefId { get; set; }
    }
}
