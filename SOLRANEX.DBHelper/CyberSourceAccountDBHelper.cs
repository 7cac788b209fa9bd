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
            return DataAccess.Query<CyberSourceAccountVM>("SELECT * FROM \"CyberSourceAccount\" WHERE \"MerchantRefId\" = @merchantRefId AND \"BankId\" = @bankId", new { merchantRefId, bankId });
        }
    }
}
