/*
 * Lists a merchant's MiGS account rows at one bank with a single parameterised DataAccess.Query
 * call.
 */
using Common.Message.MerchantMessages;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class MiGSAccountDBHelper
    {
        /// <summary>
        /// The merchant's MiGS accounts at its bank
        /// </summary>
        public static List<MiGSAccountVM> GetMiGSAccountByMerchantRefId(int merchantRefId, long bankId)
        {
            // Both filters must match, and there is no ORDER BY, so the row order is not fixed.
            return DataAccess.Query<MiGSAccountVM>("SELECT * FROM \"MiGSAccount\" WHERE \"MerchantRefId\" = @merchantRefId AND \"BankId\" = @bankId", new { merchantRefId, bankId });
        }
    }
}
