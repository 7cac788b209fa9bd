/*
 * Finds a merchant's CyberSource accounts at a bank, each with the host reference of its bank-host
 * link, through DataAccess on a new connection per call.
 */
using Common.Message.MerchantMessages;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class CyberSourceAccountDBHelper
    {
        /// <summary>
        /// The merchant's CyberSource accounts at its bank
        /// </summary>
        public static List<CyberSourceAccountVM> GetCyberSourceAccountByMerchantRefId(int merchantRefId, long bankId)
        {
            // The LEFT JOIN keeps accounts that have no bank-host link, and their HostRefId comes
            // back as 0; deleted accounts are included here.
            return DataAccess.Query<CyberSourceAccountVM>("SELECT a.*, COALESCE(b.\"HostRefId\", 0) AS \"HostRefId\" FROM \"CyberSourceAccount\" a LEFT JOIN \"BankHost\" b ON b.\"Id\" = a.\"BankHostId\" " +
                "WHERE a.\"MerchantRefId\" = @merchantRefId AND a.\"BankId\" = @bankId ORDER BY a.\"Id\"", new { merchantRefId, bankId });
        }

        /// <summary>
        /// The merchant's CyberSource account at its bank for the host that carries the transaction
        /// </summary>
        public static CyberSourceAccountVM GetCyberSourceAccountByMerchantRefIdTxn(int merchantRefId, long bankId, int hostRefId)
        {
            // The inner join drops unlinked accounts, and deleted ones are skipped; of several
            // matches the lowest id wins, and none gives the default.
            return DataAccess.QueryFirst<CyberSourceAccountVM>("SELECT a.*, b.\"HostRefId\" FROM \"CyberSourceAccount\" a JOIN \"BankHost\" b ON b.\"Id\" = a.\"BankHostId\" " +
                "WHERE a.\"MerchantRefId\" = @merchantRefId AND a.\"BankId\" = @bankId AND b.\"HostRefId\" = @hostRefId AND NOT a.\"IsDeleted\" ORDER BY a.\"Id\" LIMIT 1",
                new { merchantRefId, bankId, hostRefId });
        }
    }
}
