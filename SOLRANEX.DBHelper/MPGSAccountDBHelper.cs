using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class MPGSAccountDBHelper
    {
        /// <summary>
        /// The ids of the merchant's MPGSAccount accounts at its bank
        /// </summary>
        public static List<int> GetMPGSAccountByMerchantRefId(int merchantRefId, long bankId)
        {
            return DataAccess.Query<int>("SELECT \"Id\" FROM \"MPGSAccount\" WHERE \"MerchantRefId\" = @merchantRefId AND \"BankId\" = @bankId", new { merchantRefId, bankId });
        }
    }
}
