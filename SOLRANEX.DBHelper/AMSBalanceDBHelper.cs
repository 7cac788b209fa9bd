using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class AMSBalanceDBHelper
    {
        public static AMSBalance GetMerchantAMSBalance(object merchantRefId)
        {
            throw new NotImplementedException(); // GAP
        }

        public static long SaveAMSBalance(AMSBalance amsBalance, long trxnNetAmount)
        {
            throw new NotImplementedException(); // GAP
        }

    }
}
