/*
 * Saves withdrawal history rows and lists them newest first.
 */
using Common.DbPropertyLayer;
using Common.Message.TransactionMessages;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class WithdrawalHistoryDBHelper
    {
        public static long SaveWithdrawalHistory(WithdrawalHistory history)
        {
            return DataAccess.Save(history, "Id");
        }

        public static List<SearchWithdrawalHistoryResult> WithdrawalHistorySearch(SearchWithdrawalHistoryReq requestParameter)
        {
            // Every row of the table comes back, newest Date first, each carrying TotalCount, the
            // number of rows returned.
            return DataAccess.Query<SearchWithdrawalHistoryResult>("SELECT *, COUNT(*) OVER () AS \"TotalCount\" FROM \"WithdrawalHistory\" ORDER BY \"Date\" DESC");
        }

    }
}
