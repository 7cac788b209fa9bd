/*
 * A merchant's cached keys: a decimal MerchantId, an int MerchantRefId, and an optional bank and
 * settlement account type.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class CachedMerchant
    {
        public long? BankId { get; set; }
        public bool IsDeleted { get; set; }
        public decimal MerchantId { get; set; }
        public int MerchantRefId { get; set; }
        public int? SettlementAccountType { get; set; }
    }
}
