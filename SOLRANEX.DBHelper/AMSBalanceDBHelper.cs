using System;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class AMSBalanceDBHelper
    {
        public static AMSBalance GetMerchantAMSBalance(long merchantRefId)
        {
            return DataAccess.QueryFirst<AMSBalance>("SELECT * FROM \"AMSBalance\" WHERE \"MerchantRefID\" = @merchantRefId", new { merchantRefId });
        }

        /// <summary>
        /// Adds the net amount to the merchant's balance and saves it, making the balance row where it is missing; returns its id
        /// </summary>
        public static long SaveAMSBalance(AMSBalance amsBalance, long trxnNetAmount)
        {
            amsBalance.Balance += trxnNetAmount;
            amsBalance.LastUpdateDate = DateTime.Now;
            return amsBalance.AMSBalanceId = DataAccess.Save(amsBalance, "AMSBalanceId");
        }
    }
}
