using System;
using System.Collections.Generic;
using Common.Message.DasboardMessages;

namespace SOLRANEX.DBHelper
{
    /// <summary>
    /// The dashboards' figures, read from the stored transactions and terminals: a bank's through its merchants (transactions)
    /// and its terminals' BankId, a merchant's through the transactions' MerchantRefId and its terminals' primary link; a period's ends may be left out
    /// </summary>
    public static class DashboardDBHelper
    {
        private const string InPeriod = "(@fromDate::timestamp IS NULL OR t.\"Date\" >= @fromDate::timestamp) AND (@toDate::timestamp IS NULL OR t.\"Date\" <= @toDate::timestamp)";

        /// <summary>
        /// The terminals (tr) with their primary merchant link (pm), as the terminal search reads a terminal's merchant (else the terminal's own MerchantRefId)
        /// </summary>
        private const string Terminals = "FROM \"Terminal\" tr LEFT JOIN \"TerminalMerchant\" pm ON pm.\"NodeId\" = tr.\"NodeId\" AND pm.\"IsPrimary\" ";

        private const string TerminalsOf = "NOT tr.\"IsDeleted\" AND (@bankId::bigint IS NULL OR tr.\"BankId\" = @bankId::bigint) " +
            "AND (@merchantRefId::int IS NULL OR COALESCE(pm.\"MerchantRefId\", tr.\"MerchantRefId\") = @merchantRefId::int)";

        /// <summary>
        /// The period's transactions, a row a currency
        /// </summary>
        public static List<DashboardTransactions> GetTransactions(long? bankId, int? merchantRefId, DateTime? fromDate, DateTime? toDate)
        {
            return DataAccess.Query<DashboardTransactions>(
                "SELECT s.\"CurrencyId\"::int AS \"CurrencyId\", count(*)::int AS \"TransactionsCount\", (count(*) FILTER (WHERE s.\"IsApproved\"))::int AS \"ApprovedCount\", " +
                "(count(*) FILTER (WHERE s.\"IsSale\"))::int AS \"SalesCount\", COALESCE(sum(s.\"Amount\") FILTER (WHERE s.\"IsSale\"), 0) AS \"SalesAmount\" " +
                "FROM (SELECT t.\"CurrencyId\", t.\"Amount\", COALESCE(t.\"ResponseCode\" = 0, false) AS \"IsApproved\", " +
                "COALESCE(t.\"ResponseCode\" = 0, false) AND NOT t.\"IsRefund\" AND NOT EXISTS (SELECT 1 FROM \"TransactionTypes\" tt WHERE tt.\"TransactionTypeId\" = t.\"TxnTypeId\" AND tt.\"IsRefund\") AS \"IsSale\" " +
                "FROM \"Transaction\" t LEFT JOIN \"Merchant\" m ON m.\"MerchantRefId\" = t.\"MerchantRefId\" " +
                "WHERE (@bankId::bigint IS NULL OR m.\"BankId\" = @bankId::bigint) AND (@merchantRefId::int IS NULL OR t.\"MerchantRefId\" = @merchantRefId::int) AND " + InPeriod + ") s " +
                "GROUP BY s.\"CurrencyId\" ORDER BY s.\"CurrencyId\"",
                new { bankId, merchantRefId, fromDate, toDate });
        }

        /// <summary>
        /// The terminals, and those of them that stored a transaction in the period
        /// </summary>
        public static DashboardTerminalsCount GetTerminalsCount(long? bankId, int? merchantRefId, DateTime? fromDate, DateTime? toDate)
        {
            return DataAccess.QueryFirst<DashboardTerminalsCount>(
                "SELECT count(*)::int AS \"TerminalsCount\", (count(*) FILTER (WHERE s.\"IsActive\"))::int AS \"ActiveTerminalsCount\" " +
                "FROM (SELECT EXISTS (SELECT 1 FROM \"Transaction\" t WHERE t.\"TerminalNodeId\" = tr.\"NodeId\" AND " + InPeriod + ") AS \"IsActive\" " +
                Terminals + "WHERE " + TerminalsOf + ") s",
                new { bankId, merchantRefId, fromDate, toDate });
        }

        /// <summary>
        /// The bank's merchants (any bank's where none is given), not deleted
        /// </summary>
        public static int GetMerchantsCount(long? bankId)
        {
            return DataAccess.QueryFirst<int>("SELECT count(*)::int FROM \"Merchant\" WHERE NOT \"IsDeleted\" AND (@bankId::bigint IS NULL OR \"BankId\" = @bankId::bigint)", new { bankId });
        }

        /// <summary>
        /// The terminals that stored a transaction in the period (active), or none (not active), each with its merchant's name, its
        /// transactions of the period and its last transaction's date; the latest used first, one page of them, each row carrying the count of all found
        /// </summary>
        public static List<DashboardTerminal> GetTerminals(long? bankId, int? merchantRefId, DateTime? fromDate, DateTime? toDate, bool active, int displayStart, int displayLength)
        {
            return DataAccess.Query<DashboardTerminal>(
                "SELECT tr.\"NodeId\", tr.\"TerminalId\", tr.\"Name\", m.\"MerchantRefId\", m.\"MerchantName\", x.\"TransactionsCount\", l.\"LastTransactionDate\", count(*) OVER ()::int AS \"TotalCount\" " +
                Terminals + "LEFT JOIN \"Merchant\" m ON m.\"MerchantRefId\" = COALESCE(pm.\"MerchantRefId\", tr.\"MerchantRefId\") " +
                "CROSS JOIN LATERAL (SELECT count(*)::int AS \"TransactionsCount\" FROM \"Transaction\" t WHERE t.\"TerminalNodeId\" = tr.\"NodeId\" AND " + InPeriod + ") x " +
                "CROSS JOIN LATERAL (SELECT max(t.\"Date\") AS \"LastTransactionDate\" FROM \"Transaction\" t WHERE t.\"TerminalNodeId\" = tr.\"NodeId\") l " +
                "WHERE " + TerminalsOf + " AND (x.\"TransactionsCount\" > 0) = @active " +
                "ORDER BY l.\"LastTransactionDate\" DESC NULLS LAST, tr.\"NodeId\" OFFSET @start LIMIT @length::int",
                new { bankId, merchantRefId, fromDate, toDate, active, start = displayStart, length = displayLength > 0 ? displayLength : (int?)null });
        }
    }
}
