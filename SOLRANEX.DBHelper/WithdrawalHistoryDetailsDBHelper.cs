/*
 * Saves the detail rows of a withdrawal and reads back the details of one withdrawal history.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class WithdrawalHistoryDetailsDBHelper
    {
        public static void SaveWithdrawalHistoryDetails(WithdrawalHistoryDetails details)
        {
            // The value Save returns is dropped, so details.Id is left as it was.
            DataAccess.Save(details, "Id");
        }


        public static List<WithdrawalHistoryDetails> GetWithdrawalHistoryDetails(long withdrawalHistoryId)
        {
            return DataAccess.Query<WithdrawalHistoryDetails>("SELECT * FROM \"WithdrawalHistoryDetails\" WHERE \"WithdrawalHistoryId\" = @withdrawalHistoryId ORDER BY \"Id\"", new { withdrawalHistoryId });
        }
    }
}
