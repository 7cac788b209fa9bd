/*
 * Tracks billing history files per bank and settlement type, by settlement date. One reader finds
 * the file of a given day, another the latest file overall. Save writes the key back.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class BillingHistoryFilesDBHelper
    {
        public static BillingHistoryFiles GetHistoryFiles(long bankId, DateTime byDate, int settlementType)
        {
            // This is an exact match on the settlement date. If the same day has several files,
            // the highest Id wins.
            return DataAccess.QueryFirst<BillingHistoryFiles>("SELECT * FROM \"BillingHistoryFiles\" WHERE \"BankId\" = @bankId AND \"SettlementDate\" = @byDate AND \"SettlementTypeId\" = @settlementType ORDER BY \"Id\" DESC LIMIT 1", new { bankId, byDate, settlementType });
        }

        public static BillingHistoryFiles GetLastHistoryFile(long? bankId, int settlementType)
        {
            // A null bankId searches across all banks. The file with the latest settlement date is
            // taken, with ties broken by the highest Id.
            return DataAccess.QueryFirst<BillingHistoryFiles>("SELECT * FROM \"BillingHistoryFiles\" WHERE (@bankId::bigint IS NULL OR \"BankId\" = @bankId::bigint) AND \"SettlementTypeId\" = @settlementType ORDER BY \"SettlementDate\" DESC, \"Id\" DESC LIMIT 1", new { bankId, settlementType });
        }

        public static void Save(BillingHistoryFiles historyFile)
        {
            // The key returned by Save is stored back, so saving the same object again updates its
            // row.
            historyFile.Id = DataAccess.Save(historyFile, "Id");
        }

    }
}
