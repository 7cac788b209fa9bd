/*
 * Reads and writes merchant SVA node reports: the reports of a bank's merchants for a two-day
 * window, found through their MerchantRefId, and saves of one report.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class MerchantSVANodeReportDBHelper
    {
        /// <summary>
        /// Both sides are cast to dates, so the time of day is ignored: a byDate of the 10th at
        /// 15:00 matches reports dated the 9th or the 10th.
        /// </summary>
        public static List<MerchantSVANodeReport> GetMerchantSVANodeByBankId(long bankId, DateTime byDate)
        {
            // the node reports of the bank's merchants for the day and the day before
            return DataAccess.Query<MerchantSVANodeReport>("SELECT n.* FROM \"MerchantSVANodeReport\" n JOIN \"Merchant\" m ON m.\"MerchantRefId\" = n.\"MerchantRefID\" WHERE m.\"BankId\" = @bankId " +
                "AND n.\"SVADate\"::date BETWEEN @byDate::date - 1 AND @byDate::date ORDER BY n.\"Id\"", new { bankId, byDate });
        }

        public static void SaveMerchantSVANodeReport(MerchantSVANodeReport report)
        {
            // The returned id is written back onto the report for the caller.
            report.Id = DataAccess.Save(report, "Id");
        }

    }
}
