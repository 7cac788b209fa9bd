/*
 * Response listing MerchantAMSBalance entries under the name Merchant, with a DecimalFraction int.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class MerchantsAvailableWithdrawalBalanceRes : TransformResponseBase
    {
        public int DecimalFraction { get; set; }
        public List<MerchantAMSBalance> Merchant { get; set; }
    }
}
