using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class AggAMSTransactionsDBHelper
    {
        public static AggAMSTransaction GetAggAMSTransactionByTxnId(long originalTrxnId)
        {
            throw new NotImplementedException(); // GAP
        }

        public static int SaveAggAMSTransaction(AggAMSTransaction inputRequest)
        {
            throw new NotImplementedException(); // GAP
        }

    }
}
