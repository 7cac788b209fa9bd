/*
 * Holds one row of an SMS log report: the API, bank, message text, target number, status and a
 * count.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class SmsLogReport
    {
        public string API { get; set; }
        public string BankName { get; set; }
        /// <summary>
        /// Nullable, so a row with no time stays null rather than a default date.
        /// </summary>
        public DateTime? DateTime { get; set; }
        public string SMS { get; set; }
        public string Status { get; set; }
        public string ToMobileNumber { get; set; }
        public int TotalCount { get; set; }
    }
}
