/*
 * Holds the settlement bank account of a merchant with its account type, currency, country and
 * duration.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class MerchantSettlement
    {
        public long Id { get; set; }
        public string SettBankAccName { get; set; }
        public string SettBankAccNumber { get; set; }
        public int SettlementAccountType { get; set; }
        public string SettCurrency { get; set; }
        public string SettCountry { get; set; }
        /// <summary>
        /// SettDuration is a non-null int, so an unset duration reads as 0.
        /// </summary>
        public int SettDuration { get; set; }
    }
}
