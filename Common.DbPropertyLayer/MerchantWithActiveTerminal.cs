/*
 * Holds a merchant's active terminal counts per channel, next to its account and category fields.
 * The counts are nullable ints, so a missing count reads null, not 0.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class MerchantWithActiveTerminal
    {
        public string AcquirerId { get; set; }
        public int? ActiveDigQRTerminalCount { get; set; }
        public int? ActiveECommerceTerminalCount { get; set; }
        public int? ActiveMiniPOSORPOSTerminalCount { get; set; }
        public int? ActiveTerminalCount { get; set; }
        /// <summary>
        /// Aggregator, MerchantApp, MobileSDK and Paylink are non-nullable ints that default to 0
        /// when unset.
        /// </summary>
        public int Aggregator { get; set; }
        public int? CategoryCodeID { get; set; }
        public int MerchantApp { get; set; }
        public string MerchantFinancialAccount { get; set; }
        public decimal? MerchantId { get; set; }
        public int MobileSDK { get; set; }
        public int Paylink { get; set; }
    }
}
