/*
 * Request carrying a list of MerchantAMSBalance entries under an optional AggregatorId, with a
 * nullable WithdrawalAmount next to each entry's own WithdrawalAmount.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class AggMerchantWithdrawalReq : TransformRequestBase
    {
        public List<MerchantAMSBalance> AggAMSMerchantBalance { get; set; }
        public long? AggregatorId { get; set; }
        public decimal? WithdrawalAmount { get; set; }
    }
}
