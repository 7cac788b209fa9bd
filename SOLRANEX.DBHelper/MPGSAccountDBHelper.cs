using Common.Message.MerchantMessages;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class MPGSAccountDBHelper
    {
        /// <summary>
        /// The merchant's MPGS accounts at its bank
        /// </summary>
        public static List<MPGSAccountVM> GetMPGSAccountByMerchantRefId(int merchantRefId, long bankId)
        {
            return DataAccess.Query<MPGSAccountVM>("SELECT * FROM \"MPGSAccount\" WHERE \"MerchantRefId\" = @merchantRefId AND \"BankId\" = @bankId", new { merchantRefId, bankId });
        }

        /// <summary>
        /// The merchant's MPGS account at its bank for the host that carries the transaction
        /// </summary>
        public static MPGSAccountVM GetMPGSAccountByMerchantRefIdTxn(int merchantRefId, long bankId, int hostRefId)
        {
            return DataAccess.QueryFirst<MPGSAccountVM>("SELECT a.* FROM \"MPGSAccount\" a JOIN \"BankHost\" b ON b.\"Id\" = a.\"BankHostId\" " +
                "WHERE a.\"MerchantRefId\" = @merchantRefId AND a.\"BankId\" = @bankId AND b.\"HostRefId\" = @hostRefId AND NOT a.\"IsDeleted\" ORDER BY a.\"Id\" LIMIT 1",
                new { merchantRefId, bankId, hostRefId });
        }

        /// <summary>
        /// The host (its HostRefId) of the merchant's MPGS account at its bank, where it has one
        /// </summary>
        public static int? GetMPGSAccountHostRefId(int merchantRefId, long bankId)
        {
            return DataAccess.QueryFirst<int?>("SELECT b.\"HostRefId\" FROM \"MPGSAccount\" a JOIN \"BankHost\" b ON b.\"Id\" = a.\"BankHostId\" " +
                "WHERE a.\"MerchantRefId\" = @merchantRefId AND a.\"BankId\" = @bankId AND NOT a.\"IsDeleted\" ORDER BY a.\"Id\" LIMIT 1", new { merchantRefId, bankId });
        }
    }
}
