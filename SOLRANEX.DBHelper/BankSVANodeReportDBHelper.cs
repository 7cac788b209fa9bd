using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class BankSVANodeReportDBHelper
    {
        public static BankSVANodeReport GetBankSVANode(long? bankId, DateTime? byDate, bool latest)
        {
            // latest: the bank's last node report up to the date; else the node report of that date
            return DataAccess.QueryFirst<BankSVANodeReport>("SELECT * FROM \"BankSVANodeReport\" WHERE \"BankId\" = @bankId::bigint AND " +
                "(CASE WHEN @latest THEN \"SVADate\" <= @byDate::timestamp ELSE \"SVADate\" = @byDate::timestamp END) ORDER BY \"SVADate\" DESC, \"Id\" DESC LIMIT 1", new { bankId, byDate = byDate?.Date, latest });
        }

        public static void SaveBankSVANodeReport(BankSVANodeReport report)
        {
            report.Id = DataAccess.Save(report, "Id");
        }

    }
}
