using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class MerchantDataDTF
    {
        public string AcquirerId { get; set; }
        public int? AggregatorId { get; set; }
        public long? BankId { get; set; }
        public long? CategoryCodeId { get; set; }
        public bool IsSVAAccount { get; set; }
        public decimal MerchantId { get; set; }
        public string MerchantName { get; set; }
        public int MerchantRefId { get; set; }
        public int? SettlementId { get; set; }
        public long? WalletAccountId { get; set; }
    }
}
