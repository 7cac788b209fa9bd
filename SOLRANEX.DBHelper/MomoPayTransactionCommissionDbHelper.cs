using System;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class MomoPayTransactionCommissionDbHelper
    {
        /// <summary>
        /// Inserts the transaction's commission, or updates it when it has an id; returns its id
        /// </summary>
        public static long SaveMomoPayTransactionCommission(MomoPayTransactionCommission commission)
        {
            return commission.Id = DataAccess.Save(commission, "Id");
        }

        /// <summary>
        /// The latest commission kept for the transaction
        /// </summary>
        public static MomoPayTransactionCommission GetMomoPayTransactionCommissionByTxnId(long transactionId)
        {
            return DataAccess.QueryFirst<MomoPayTransactionCommission>("SELECT * FROM \"MomoPayTransactionCommission\" WHERE \"TransactionId\" = @transactionId ORDER BY \"Id\" DESC LIMIT 1", new { transactionId });
        }
    }
}
