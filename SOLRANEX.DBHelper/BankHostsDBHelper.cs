using Common.DbPropertyLayer;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class BankHostsDBHelper
    {
        /// <summary>
        /// The banks that the host serves
        /// </summary>
        public static List<long> GetBanksByHostRefId(int hostRefId)
        {
            return DataAccess.Query<long>("SELECT \"BankId\" FROM \"BankHost\" WHERE \"HostRefId\" = @hostRefId", new { hostRefId });
        }
        /// <summary>
        /// The bank's connection to the host of the service (the host's message format)
        /// </summary>
        public static BankHost GetBankHostMaster(int hostService, long bankId)
        {
            return DataAccess.QueryFirst<BankHost>("SELECT b.* FROM \"BankHost\" b JOIN \"Host\" h ON h.\"HostRefId\" = b.\"HostRefId\" " +
                "WHERE b.\"BankId\" = @bankId AND h.\"CommunicationMessageFormatId\" = @hostService ORDER BY b.\"Id\" LIMIT 1", new { hostService, bankId });
        }

    }
}
