/*
 * Request carrying MerchantAMSBalance entries and one nullable WithdrawalAmount; unlike
 * AggMerchantWithdrawalReq, it has no aggregator id.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class BulkMerchantWithdrawalAMSReq : TransformRequestBase
    {
        public List<MerchantAMSBalance> MerchantAMSBalance { get; set; }
        public decimal? WithdrawalAmount { get; set; }
    }
}
