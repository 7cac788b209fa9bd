/*
 * Records a bank's fraud report with its insertion date.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class FraudReport
    {
        public int Id { get; set; }
        public long BankId { get; set; }
        public DateTime InsertionDate { get; set; }
        /// <summary>
        /// ReportDate is nullable and stays null until a report date is set.
        /// </summary>
        public DateTime? ReportDate { get; set; }
    }
}
