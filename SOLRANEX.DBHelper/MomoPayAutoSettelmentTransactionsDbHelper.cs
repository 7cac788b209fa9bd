using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class MomoPayAutoSettelmentTransactionsDbHelper
    {
        /// <summary>
        /// Inserts the transaction to settle automatically, or updates it when it has an id; returns its id
        /// </summary>
        public static long SaveAutoSettelmentTransactions(MomoPayAutoSettelmentTransactions transaction)
        {
            return transaction.Id = DataAccess.Save(transaction, "Id");
        }

        /// <summary>
        /// The transactions not settled yet whose settlement day has come by the due date (of the transaction only, when given), oldest first
        /// </summary>
        public static List<MomoPayAutoSettelmentTransactions> GetDueDateTransactions(DateTime dueDate, long? transactionId = null)
        {
            return DataAccess.Query<MomoPayAutoSettelmentTransactions>("SELECT * FROM \"MomoPayAutoSettelmentTransactions\" WHERE NOT \"IsSettled\" AND \"SettelmentDate\"::date <= @dueDate::date " +
                "AND (@transactionId::bigint IS NULL OR \"TransactionId\" = @transactionId::bigint) ORDER BY \"Id\"", new { dueDate, transactionId });
        }
    }
}
