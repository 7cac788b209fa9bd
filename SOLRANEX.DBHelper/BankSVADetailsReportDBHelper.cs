/*
 * Reads a bank's SVA detail report rows for one day and saves single report rows, writing each
 * saved row's key back onto it.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class BankSVADetailsReportDBHelper
    {
        public static List<BankSVADetailsReport> GetBankSVADetails(long? bankId, DateTime? byDate)
        {
            // Both filters are plain equalities, so a null bankId or byDate matches no row.
            // SVADate is cut to its date, so a row logged at any time of the day matches.
            return DataAccess.Query<BankSVADetailsReport>("SELECT * FROM \"BankSVADetailsReport\" WHERE \"BankId\" = @bankId::bigint AND \"SVADate\"::date = @byDate::date ORDER BY \"Id\"", new { bankId, byDate });
        }

        public static void SaveBankSVADetailsReport(BankSVADetailsReport report)
        {
            report.Id = DataAccess.Save(report, "Id");
        }

    }
}
