/*
 * Carries one sub-merchant's share of a split order. Its ids are strings, and its four amounts are
 * non-nullable decimals that default to 0.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class MomoPaySubMerchantData
    {
        public string MerchantId { get; set; }
        public string TerminalId { get; set; }
        public decimal DeliveryAmount { get; set; }
        public decimal Amount { get; set; }
        public decimal CommissionAmount { get; set; }
        public decimal LogisticFees { get; set; }
    }
}
