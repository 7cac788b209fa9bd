using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class CyberSourceAccountDBHelper
    {
        /// <summary>
        /// The ids of the merchant's CyberSourceAccount accounts at its bank
        /// </summary>
        public static List<int> GetCyberSourceAccountByMerchantRefId(int merchantRefId, long bankId)
        {
            return DataAccess.Query<int>("SELECT \"Id\" FROM \"CyberSourceAccount\" WHERE \"MerchantRefId\" = @merchantRefId AND \"BankId\" = @bankId", new { merchantRefId, bankId });
        }
    }
}
