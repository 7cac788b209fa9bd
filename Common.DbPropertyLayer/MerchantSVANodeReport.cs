/*
 * Holds a merchant's stored-value account figures for a date: opening balance, fund movement and
 * closing balance.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class MerchantSVANodeReport
    {
        public long Id { get; set; }
        /// <summary>
        /// The balances and the movement are strings, so totals must be parsed before use; SVADate
        /// is null when no date was set.
        /// </summary>
        public string ClosingBalance { get; set; }
        public string FundMovement { get; set; }
        public int MerchantRefID { get; set; }
        public string OpeningBalance { get; set; }
        public DateTime? SVADate { get; set; }
    }
}
