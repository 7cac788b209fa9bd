using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class TransactionDBHelper
    {
        public static long GetTotalAmountRefundForTransaction(object value)
        {
            throw new NotImplementedException(); // GAP
        }

        public static Transaction GetTransaction(long txnId)
        {
            throw new NotImplementedException(); // GAP
        }

        public static TransactionMDRInformation GetTransactionMDRInformation(long txnId, int? AggregatorId)
        {
            throw new NotImplementedException(); // GAP
        }

        public static long SaveTransaction(Transaction updateTransaction)
        {
            throw new NotImplementedException(); // GAP
        }
    }
}
