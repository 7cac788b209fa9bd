/*
 * Supplies the data for a bank's fraud reports: its last report cycle, saving a new cycle, and the
 * merchant and transaction rows of one day. Both day queries cast timestamps to date and pass only
 * reportDate.Date, so any time of day on reportDate is ignored.
 */
using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class ReportsDBHelper
    {
        public static FraudReport LastFraudReportsByBank(long bankId)
        {
            return DataAccess.QueryFirst<FraudReport>("SELECT * FROM \"FraudReport\" WHERE \"BankId\" = @bankId ORDER BY \"Id\" DESC LIMIT 1", new { bankId });
        }

        /// <summary>
        /// Keeps a report cycle; its id is the cycle's number
        /// </summary>
        public static int Save(FraudReport fraudReport)
        {
            // The id from the insert is narrowed to int, set on the report and returned, so the
            // cycle number and the object's Id match.
            return fraudReport.Id = (int)DataAccess.Insert(fraudReport, "Id");
        }

        /// <summary>
        /// The bank's merchants made (action 0, create) or changed (action 2, update) on the report's day
        /// </summary>
        public static List<MerchantFraudReport> GetFraudMerchantReport(long bankId, DateTime reportDate)
        {
            // A merchant created on the report day gets ActionType 0 even if it was also updated
            // that day, and one only updated that day gets 2. For example, a merchant created
            // Monday and updated Tuesday gets 2 in Tuesday's report. Ids go out as text.
            return DataAccess.Query<MerchantFraudReport>(
                "SELECT CASE WHEN \"CreationDate\"::date = @day THEN 0 ELSE 2 END AS \"ActionType\", \"IsAggregator\", \"AggregatorId\", " +
                "\"MerchantId\"::text AS \"MerchantId\", \"MerchantParentId\"::text AS \"ParentMerchantID\", \"MerchantName\", \"Address1\", " +
                "\"Lat\" AS \"Latitude\", \"Lang\" AS \"Longitude\", \"CreationDate\", \"LastUpdateDate\" AS \"LastModificationDate\" FROM \"Merchant\" " +
                "WHERE \"BankId\" = @bankId AND (\"CreationDate\"::date = @day OR \"LastUpdateDate\"::date = @day) ORDER BY \"MerchantRefId\"",
                new { bankId, day = reportDate.Date });
        }

        /// <summary>
        /// The transactions of the bank's merchants on the report's day
        /// </summary>
        public static List<TransactionFraudReport> GetFraudTransactionReport(long bankId, DateTime reportDate)
        {
            // A transaction is tied to the bank through its merchant's MerchantRefId, so a
            // transaction with no matching merchant row is left out. Ids and amounts go out as
            // text.
            return DataAccess.Query<TransactionFraudReport>(
                "SELECT t.\"MerchantId\"::text AS \"MerchantId\", t.\"ID\"::text AS \"SystemTransactionID\", t.\"Date\" AS \"TransactionDate\", " +
                "t.\"CurrencyId\"::text AS \"Currency\", t.\"TerminalId\"::text AS \"TerminalID\", t.\"AuthCode\" AS \"AuthResponseCode\", " +
                "t.\"Amount\"::text AS \"TransactionAmount\", t.\"TxnTypeId\" AS \"TransactionType\", t.\"OriginalTxnId\" AS \"OriginalTransactionID\", " +
                "t.\"URN\" AS \"NetworkReferenceNumber\" FROM \"Transaction\" t JOIN \"Merchant\" m ON m.\"MerchantRefId\" = t.\"MerchantRefId\" " +
                "WHERE m.\"BankId\" = @bankId AND t.\"Date\"::date = @day ORDER BY t.\"ID\"",
                new { bankId, day = reportDate.Date });
        }
    }
}
