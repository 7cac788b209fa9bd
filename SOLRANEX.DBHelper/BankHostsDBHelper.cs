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
    }
}
