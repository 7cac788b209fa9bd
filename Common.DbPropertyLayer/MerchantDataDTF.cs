/*
 * Holds a merchant together with its counts of active terminals by kind, used as one row of
 * merchant data.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class MerchantDataDTF
    {
        /// <summary>
        /// The counts are all nullable, so a merchant with no figure for a kind reads null, not 0.
        /// </summary>
        public int? ActiveECommerceTerminalCount { get; set; }
        public int? ActiveMiniPOSORPOSTerminalCount { get; set; }
        public int? ActiveDigQRTerminalCount { get; set; }
        public int? ActiveTerminalCount { get; set; }
        /// <summary>
        /// CategoryCodeID (int?) and CategoryCodeId (long?) are two separate properties, since C#
        /// names are case-sensitive, and each must be set on its own.
        /// </summary>
        public int? CategoryCodeID { get; set; }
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
