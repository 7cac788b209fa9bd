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
    }
}
