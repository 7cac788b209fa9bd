/*
 * Looks up and saves settlement audit rows, either by bank and file type or by merchant and day.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class SettlementAuditDBHelper
    {
        public static SettlementAudit GetMaxSettlementAudit(long? bankId, int settlementFileType)
        {
            // The latest settlement date wins, and the higher Id breaks ties. A null bankId
            // matches no row, because equality with NULL is never true.
            return DataAccess.QueryFirst<SettlementAudit>("SELECT * FROM \"SettlementAudit\" WHERE \"BankId\" = @bankId::bigint AND \"SettlementFileType\" = @settlementFileType ORDER BY \"SettlementDate\" DESC, \"Id\" DESC LIMIT 1", new { bankId, settlementFileType });
        }

        public static SettlementAudit GetSettlementAudit(long merchantRefId, DateTime? byDate)
        {
            // Both sides are cast to date, so any time on byDate is ignored.
            return DataAccess.QueryFirst<SettlementAudit>("SELECT * FROM \"SettlementAudit\" WHERE \"MerchantRefId\" = @merchantRefId AND \"SettlementDate\"::date = @byDate::date ORDER BY \"Id\" DESC LIMIT 1", new { merchantRefId, byDate });
        }

        public static void SaveSettlementAudit(SettlementAudit settlementAudit)
        {
            settlementAudit.Id = DataAccess.Save(settlementAudit, "Id");
        }

    }
}
