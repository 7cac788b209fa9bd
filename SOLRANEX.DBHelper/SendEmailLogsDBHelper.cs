/*
 * Reads and records the logs of emails sent for a transaction.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class SendEmailLogsDBHelper
    {
        public static List<SendEmailLogs> GetSendEmailLogs(long txnId, string email)
        {
            // Only rows matching both the transaction and the exact email address come back,
            // oldest request first.
            return DataAccess.Query<SendEmailLogs>("SELECT * FROM \"SendEmailLogs\" WHERE \"TxnId\" = @txnId AND \"Email\" = @email ORDER BY \"RequestDateTime\"", new { txnId, email });
        }

        public static void SaveSendEmailLogs(SendEmailLogs log)
        {
            DataAccess.Save(log, "Id");
        }

    }
}
