/*
 * Response holding a list of AggMerchantWithdrawalResponse entries and a DecimalFraction int that
 * defaults to 0.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class AggMerchantWithdrawalRes : TransformResponseBase
    {
        public List<AggMerchantWithdrawalResponse> AggMerchantResponse { get; set; }
        public int DecimalFraction { get; set; }
    }
}
