/*
 * Request with a BankId, MerchantRefId, AcquirerId, MerchantName, an AggregatorServices flag, and
 * a MerchantId held as a decimal rather than an integer. The numeric members default to 0.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.YallaBill;
using System;
using System.Collections.Generic;

namespace Common.Message.YallaBillMessages
{
    public class FetchMerchantReq : YallaBillRequestBase
    {
        public string AcquirerId { get; set; }
        public bool AggregatorServices { get; set; }
        public long BankId { get; set; }
        public decimal MerchantId { get; set; }
        public string MerchantName { get; set; }
        public int MerchantRefId { get; set; }
    }
}
