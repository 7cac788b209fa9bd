using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class MiGSAccountDBHelper
    {
        /// <summary>
        /// The ids of the merchant's MiGSAccount accounts at its bank
        /// </summary>
        public static List<int> GetMiGSAccountByMerchantRefId(int merchantRefId, long bankId)
        {
            return DataAccess.Query<int>("SELECT \"Id\" FROM \"MiGSAccount\" WHERE \"MerchantRefId\" = @merchantRefId AND \"BankId\" = @bankId", new { merchantRefId, bankId });
        }
    }
}
