using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class AMSTransactionsDBHelper
    {
        public static AMSTransactions GetAMSTransactionByTxnId(object originalTrxnId)
        {
            throw new NotImplementedException(); // GAP
        }

        public static int SaveAMSTransaction(AMSTransactions data)
        {
            throw new NotImplementedException(); // GAP
        }

    }
}
