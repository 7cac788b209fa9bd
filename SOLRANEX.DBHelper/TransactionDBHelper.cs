using SOLRANEX.Utilities;
using Common.Message.TransactionMessages;
using System;
using System.Collections.Generic;
using Common.Constants;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    /// <summary>
    /// Every query here reads the PostgreSQL "Transaction" table by its quoted names, and "latest"
    /// always means the highest "ID". Optional parameters are cast (::int, ::text, ::numeric,
    /// ::timestamp) so that a null still has a type for its "IS NULL" test; such a null drops that
    /// filter.
    /// </summary>
    public static class TransactionDBHelper
    {
        public static TransactionData GetTransaction(long txnId)
        {
            return DataAccess.QueryFirst<TransactionData>("SELECT * FROM \"Transaction\" WHERE \"ID\" = @txnId", new { txnId });
        }

        /// <summary>
        /// The amount already refunded of a transaction: the sum of the refunds that name it as their original (by their flag, or
        /// approved and of a refund type: ExecuteTransaction stores a refund with its type only)
        /// </summary>
        public static decimal GetTotalAmountRefundForTransaction(long originalTxnId)
        {
            // RefundedAmount is a template: its {0} takes the parameter name here and a column in
            // SaveTransaction. AND binds before OR, so a row flagged IsRefund counts whatever its
            // response code. A row counted by type must be approved (code 0). With no refunds the
            // COALESCE gives 0, not null.
            return DataAccess.QueryFirst<decimal>("SELECT " + string.Format(RefundedAmount, "@originalTxnId"), new { originalTxnId });
        }

        /// <summary>
        /// The sum of the refunds of the transaction whose id is the SQL expression {0}
        /// </summary>
        private const string RefundedAmount = "(SELECT COALESCE(SUM(r.\"Amount\"), 0) FROM \"Transaction\" r WHERE r.\"OriginalTxnId\" = {0} " +
            "AND (r.\"IsRefund\" OR r.\"ResponseCode\" = 0 AND r.\"TxnTypeId\" IN (SELECT \"TransactionTypeId\" FROM \"TransactionTypes\" WHERE \"IsRefund\")))";

        /// <summary>
        /// The MDR of a transaction by the rates of its merchant's settlement, or of the merchant given (an aggregator that settles it)
        /// </summary>
        public static TransactionMDRInformation GetTransactionMDRInformation(long txnId, long? aggregatorId = null)
        {
            // The ::int cast types a null aggregator, so COALESCE then falls back to the
            // transaction's own merchant.
            return DataAccess.QueryFirst<TransactionMDRInformation>("SELECT i.* FROM \"Transaction\" t JOIN LATERAL " + MDRInformation("COALESCE(@aggregatorId::int, t.\"MerchantRefId\")") +
                " i ON TRUE WHERE t.\"ID\" = @txnId", new { txnId, aggregatorId });
        }

        /// <summary>
        /// The MDR information of the transaction t (a subquery to join laterally) by the current rates of the settlement of the merchant given (an SQL expression):
        /// the first exceptional rate of its templates of t's terminal type (0: all) in their rule order whose bounds hold (amount in major units,
        /// the card's BIN, the date; an empty bound holds), else its MDR row of that terminal type for t's channel (4 Tahweel, 3 on-us, 1 cards) or its first,
        /// else zeros. The value, in t's minor units: amount x rate / 100 plus the flat, within the limits above 0 (flat and limits in major units)
        /// </summary>
        private static string MDRInformation(string ratesMerchantRefId)
        {
            return "(SELECT t.\"ID\" AS \"TxnId\", r.\"MerchantMDRExpTemplateId\", r.\"AmountFrom\", r.\"AmountTo\", r.\"BinFrom\", r.\"BinTo\", " +
                "r.\"DateFrom\", r.\"DateTo\", r.\"MDRValue\", r.\"MDRFlat\", r.\"MinMDRLimits\", r.\"MaxMDRLimits\", r.\"TahweelScheme\", " +
                "CASE WHEN r.\"MDRValue\" <> 0 AND r.\"MDRFlat\" <> 0 THEN 'PF' WHEN r.\"MDRFlat\" <> 0 THEN 'F' ELSE 'P' END AS \"MDRCalculationMethod\", " +
                "round(LEAST(GREATEST(COALESCE(t.\"Amount\", 0) * r.\"MDRValue\" / 100 + r.\"MDRFlat\" * k.unit, CASE WHEN r.\"MinMDRLimits\" > 0 THEN r.\"MinMDRLimits\" * k.unit END), " +
                "CASE WHEN r.\"MaxMDRLimits\" > 0 THEN r.\"MaxMDRLimits\" * k.unit END)) AS \"MDRCalculateValue\" " +
                "FROM (SELECT m.\"SettlementId\" AS settlement, CASE WHEN COALESCE(t.\"TahweelSchemeName\", '') <> '' THEN 4 " +
                "WHEN EXISTS (SELECT 1 FROM \"BankBinOnus\" o WHERE o.\"BankId\" = m.\"BankId\" AND o.\"Bin\" <> '' AND t.\"CardNo\" LIKE o.\"Bin\" || '%') THEN 3 ELSE 1 END AS channel, " +
                "COALESCE(CASE WHEN t.\"TerminalTypeId\" ~ '^[0-9]+$' THEN t.\"TerminalTypeId\"::int END, (SELECT tm.\"TerminalTypeId\"::int FROM \"Terminal\" tm WHERE tm.\"NodeId\" = t.\"TerminalNodeId\")) AS type, " +
                "10::numeric ^ COALESCE((SELECT c.\"DecimalPlace\" FROM \"Currency\" c WHERE c.\"Id\" = COALESCE(t.\"CurrencyId\", 818)), 2) AS unit " +
                "FROM (SELECT 1) one LEFT JOIN \"Merchant\" m ON m.\"MerchantRefId\" = (" + ratesMerchantRefId + ")) k " +
                "CROSS JOIN LATERAL ((SELECT 1 AS rank, p.\"Id\" AS \"MerchantMDRExpTemplateId\", NULLIF(e.\"AmountFrom\", '')::numeric AS \"AmountFrom\", NULLIF(e.\"AmountTo\", '')::numeric AS \"AmountTo\", " +
                "e.\"BinFrom\", e.\"BinTo\", NULLIF(e.\"DateFrom\", '')::timestamp AS \"DateFrom\", NULLIF(e.\"DateTo\", '')::timestamp AS \"DateTo\", COALESCE(NULLIF(e.\"MDRValue\", '')::numeric, 0) AS \"MDRValue\", " +
                "COALESCE(NULLIF(e.\"MDRFlat\", '')::numeric, 0) AS \"MDRFlat\", COALESCE(NULLIF(e.\"MinMDRLimits\", '')::numeric, 0) AS \"MinMDRLimits\", COALESCE(NULLIF(e.\"MaxMDRLimits\", '')::numeric, 0) AS \"MaxMDRLimits\", " +
                "NULL::int AS \"TahweelScheme\" FROM \"MerchantMDRExpTemplate\" p JOIN \"MerchantMDRExceptional\" e ON e.\"MerchantMDRExpTemplateId\" = p.\"Id\" AND NOT e.\"IsDeleted\" " +
                "WHERE p.\"MerchantSettlementId\" = k.settlement AND p.\"VersionStatus\" = 0 AND p.\"TerminalTypeId\" IN (0, k.type) " +
                "AND (COALESCE(e.\"AmountFrom\", '') = '' OR t.\"Amount\" / k.unit >= e.\"AmountFrom\"::numeric) AND (COALESCE(e.\"AmountTo\", '') = '' OR t.\"Amount\" / k.unit <= e.\"AmountTo\"::numeric) " +
                "AND (COALESCE(e.\"BinFrom\", '') = '' OR left(t.\"CardNo\", 6) >= e.\"BinFrom\") AND (COALESCE(e.\"BinTo\", '') = '' OR left(t.\"CardNo\", 6) <= e.\"BinTo\") " +
                "AND (COALESCE(e.\"DateFrom\", '') = '' OR t.\"Date\"::date >= e.\"DateFrom\"::date) AND (COALESCE(e.\"DateTo\", '') = '' OR t.\"Date\"::date <= e.\"DateTo\"::date) " +
                "ORDER BY CASE WHEN p.\"RuleOrder\" ~ '^[0-9]+$' THEN p.\"RuleOrder\"::int END NULLS LAST, p.\"Id\", e.\"Id\" LIMIT 1) " +
                "UNION ALL (SELECT 2, NULL, NULL, NULL, NULL, NULL, NULL, NULL, d.\"MDRValue\", d.\"MDRFlat\", d.\"MinMDRLimits\", d.\"MaxMDRLimits\", NULL FROM \"MerchantMDR\" d " +
                "WHERE d.\"MerchantSettlementId\" = k.settlement AND d.\"VersionStatus\" = 0 AND d.\"TerminalTypeId\" = k.type ORDER BY d.\"MDRType\" = k.channel DESC, d.\"Id\" LIMIT 1) " +
                "UNION ALL SELECT 3, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, 0, 0, 0, NULL ORDER BY rank LIMIT 1) r)";
        }

        /// <summary>
        /// Inserts a new transaction, or updates the one with the given id; returns its id. The transaction and the one it names as
        /// its original keep the sum of their refunds (as GetTotalAmountRefundForTransaction counts them) as their TotalAmountRefunded,
        /// which the refund checks read: a refund adds to its sale's total, and a sale saved again keeps it
        /// </summary>
        public static long SaveTransaction(Transaction transaction)
        {
            // Saving comes first so that a new refund already exists when its original's total is
            // recomputed below.
            var id = DataAccess.Save(transaction, "ID");
            // The totals are recomputed from the refund rows rather than added to, so saving the
            // same refund twice never counts it twice. With no original, the IN list matches only
            // the saved row.
            DataAccess.Execute("UPDATE \"Transaction\" t SET \"TotalAmountRefunded\" = " + string.Format(RefundedAmount, "t.\"ID\"") +
                " WHERE t.\"ID\" IN (@id, @originalTxnId)", new { id, originalTxnId = transaction.OriginalTxnId });
            return id;
        }

        /// <summary>
        /// The transactions stored under an external receipt number (the reference a host or wallet gave them)
        /// </summary>
        public static List<Transaction> GetTransactionsByExternalReceiptNumber(string externalReceiptNo)
        {
            return DataAccess.Query<Transaction>("SELECT * FROM \"Transaction\" WHERE \"ExternalReceiptNo\" = @externalReceiptNo ORDER BY \"ID\"", new { externalReceiptNo });
        }

        public static void UpdateTransactionReportedState(long txnId, int reported)
        {
            DataAccess.Execute("UPDATE \"Transaction\" SET \"Reported\" = @reported WHERE \"ID\" = @txnId", new { txnId, reported });
        }

        /// <summary>
        /// The transactions of the terminal's batch, each with the card token kept for it, for the batch upload
        /// </summary>
        public static List<TransactionWithToken> GetAllTransactionWithTokenForUploadBatch(decimal batchId, int nodeId, int merchantRefId)
        {
            // The newest token row (highest Id) is taken where a transaction has several; Token is
            // null where it has none.
            return DataAccess.Query<TransactionWithToken>("SELECT t.*, (SELECT k.\"Token\" FROM \"TransactionsToken\" k WHERE k.\"OriginalTrxnId\" = t.\"ID\" ORDER BY k.\"Id\" DESC LIMIT 1) AS \"Token\" " +
                "FROM \"Transaction\" t WHERE t.\"BatchNo\" = @batchId AND t.\"TerminalNodeId\" = @nodeId AND t.\"MerchantRefId\" = @merchantRefId ORDER BY t.\"ID\"",
                new { batchId, nodeId, merchantRefId });
        }

        /// <summary>
        /// The STAN of the terminal's latest transaction in the batch; with a STAN given, that STAN where a transaction
        /// of the batch has it (null where none has)
        /// </summary>
        public static string GetLastStanForTransaction(int merchantRefId, int nodeId, int batchId, string systemTraceNr = null)
        {
            // Without a STAN the newest transaction of the batch is taken; with one, only a row
            // with that STAN can match.
            return DataAccess.QueryFirst<string>("SELECT \"STAN\" FROM \"Transaction\" WHERE \"MerchantRefId\" = @merchantRefId AND \"TerminalNodeId\" = @nodeId AND \"BatchNo\" = @batchId " +
                "AND (@systemTraceNr::text IS NULL OR \"STAN\" = @systemTraceNr::text) ORDER BY \"ID\" DESC LIMIT 1", new { merchantRefId, nodeId, batchId, systemTraceNr });
        }

        /// <summary>
        /// The counts and amounts (in piasters) of the approved sales and refunds of the terminal's batch through the host
        /// with the given HostID, that no settlement holds yet
        /// </summary>
        public static SettlementTotals GetSettlementTotals(int nodeId, int merchantRefId, int batchId, int hostId)
        {
            // r marks a refund once per row by its flag or its type. Every count and sum is then
            // split by it, and the COALESCE gives 0 for an empty batch. Rows with no HostRefId
            // count toward every host.
            return DataAccess.QueryFirst<SettlementTotals>("SELECT COUNT(*) FILTER (WHERE NOT r)::int AS \"SaleTotalCount\", COALESCE(SUM(\"Amount\") FILTER (WHERE NOT r), 0)::bigint AS \"SaleTotalAmount\", " +
                "COUNT(*) FILTER (WHERE r)::int AS \"RefundTotalCount\", COALESCE(SUM(\"Amount\") FILTER (WHERE r), 0)::bigint AS \"RefundTotalAmount\" " +
                "FROM (SELECT *, \"IsRefund\" OR \"TxnTypeId\" IN (SELECT \"TransactionTypeId\" FROM \"TransactionTypes\" WHERE \"IsRefund\") AS r FROM \"Transaction\") t " +
                "WHERE \"TerminalNodeId\" = @nodeId AND \"MerchantRefId\" = @merchantRefId AND \"BatchNo\" = @batchId AND \"ResponseCode\" = 0 AND \"SettlementId\" IS NULL " +
                "AND (\"HostRefId\" IS NULL OR \"HostRefId\" IN (SELECT \"HostRefId\" FROM \"Host\" WHERE \"HostId\" = @hostId))", new { nodeId, merchantRefId, batchId, hostId });
        }

        /// <summary>
        /// Any one transaction of the terminal's batch, null where the batch has none
        /// </summary>
        public static Transaction GetTransactionByBatchNodeMerchant(decimal batchId, int nodeId, long merchantRefId)
        {
            // The row picked is the newest by ID.
            return DataAccess.QueryFirst<Transaction>("SELECT * FROM \"Transaction\" WHERE \"BatchNo\" = @batchId AND \"TerminalNodeId\" = @nodeId AND \"MerchantRefId\" = @merchantRefId ORDER BY \"ID\" DESC LIMIT 1",
                new { batchId, nodeId, merchantRefId });
        }

        /// <summary>
        /// The latest transaction stored under the external receipt number, of the terminal id given where one is
        /// </summary>
        public static Transaction GetTransactionByExternalReceiptNumber(string externalReceiptNo, decimal? merchantId, decimal? terminalId)
        {
            // A null merchant id or terminal id leaves that filter out.
            return DataAccess.QueryFirst<Transaction>("SELECT * FROM \"Transaction\" WHERE \"ExternalReceiptNo\" = @externalReceiptNo AND (@merchantId::numeric IS NULL OR \"MerchantId\" = @merchantId::numeric) " +
                "AND (@terminalId::numeric IS NULL OR \"TerminalId\" = @terminalId::numeric) ORDER BY \"ID\" DESC LIMIT 1", new { externalReceiptNo, merchantId, terminalId });
        }

        /// <summary>
        /// The latest transaction of the terminal id stored under the external receipt number
        /// </summary>
        public static TransactionData GetTransactionByExternalReceiptNumberAndTerminal(string externalReceiptNo, decimal terminalId)
        {
            return DataAccess.QueryFirst<TransactionData>("SELECT * FROM \"Transaction\" WHERE \"ExternalReceiptNo\" = @externalReceiptNo AND \"TerminalId\" = @terminalId ORDER BY \"ID\" DESC LIMIT 1",
                new { externalReceiptNo, terminalId });
        }

        /// <summary>
        /// The transactions that name the transaction as their original (its refunds, voids and cash-outs)
        /// </summary>
        public static List<TransactionData> GetTransactionByOriginalTxnId(long originalTxnId)
        {
            return DataAccess.Query<TransactionData>("SELECT * FROM \"Transaction\" WHERE \"OriginalTxnId\" = @originalTxnId ORDER BY \"ID\"", new { originalTxnId });
        }

        /// <summary>
        /// The latest transaction with the retrieval reference number (its external receipt number), narrowed to the
        /// terminal id, the invoice number and the merchant id where they are given
        /// </summary>
        public static TransactionData GetTransactionByRRN(string rrn, decimal? terminalId = null, string invoiceNo = null, decimal? merchantId = null)
        {
            // Null terminal id, invoice number or merchant id each leave their filter out; the
            // newest match wins.
            return DataAccess.QueryFirst<TransactionData>("SELECT * FROM \"Transaction\" WHERE \"ExternalReceiptNo\" = @rrn AND (@terminalId::numeric IS NULL OR \"TerminalId\" = @terminalId::numeric) " +
                "AND (@invoiceNo::text IS NULL OR \"InvoiceNumber\" = @invoiceNo::text) AND (@merchantId::numeric IS NULL OR \"MerchantId\" = @merchantId::numeric) ORDER BY \"ID\" DESC LIMIT 1",
                new { rrn, terminalId, invoiceNo, merchantId });
        }

        /// <summary>
        /// The latest transaction of the terminal's batch with the STAN
        /// </summary>
        public static Transaction GetTransactionByStan(int batchId, int nodeId, int merchantRefId, string stan)
        {
            return DataAccess.QueryFirst<Transaction>("SELECT * FROM \"Transaction\" WHERE \"BatchNo\" = @batchId AND \"TerminalNodeId\" = @nodeId AND \"MerchantRefId\" = @merchantRefId AND \"STAN\" = @stan ORDER BY \"ID\" DESC LIMIT 1",
                new { batchId, nodeId, merchantRefId, stan });
        }

        /// <summary>
        /// The transaction that the void of the terminal's batch with the STAN voided
        /// </summary>
        public static Transaction GetTransactionByVoidStan(int batchId, int nodeId, int merchantRefId, string stan)
        {
            // v is the void, found by its own batch and STAN, and o, the row returned, is what it
            // voids. GetVoidTransactionByStan does the reverse. "@void" is the verbatim C# name,
            // so the SQL parameter is "void".
            return DataAccess.QueryFirst<Transaction>("SELECT o.* FROM \"Transaction\" v JOIN \"Transaction\" o ON o.\"ID\" = v.\"OriginalTxnId\" WHERE v.\"BatchNo\" = @batchId AND v.\"TerminalNodeId\" = @nodeId " +
                "AND v.\"MerchantRefId\" = @merchantRefId AND v.\"STAN\" = @stan AND v.\"TxnTypeId\" IN (@void, @voidPreAuth) ORDER BY v.\"ID\" DESC LIMIT 1",
                new { batchId, nodeId, merchantRefId, stan, @void = (int)TransactionTypeEnums.Void, voidPreAuth = (int)TransactionTypeEnums.VoidPreAuth });
        }

        /// <summary>
        /// The receipt of the transaction with the receipt token
        /// </summary>
        /// <summary>
        /// A receipt is a transaction with its merchant's, terminal's, currency's and card reading's names, and the card holder's signature
        /// </summary>
        private const string ReceiptSql = "SELECT t.\"ID\" AS \"Id\", COALESCE(t.\"Amount\", 0) AS \"Amount\", t.\"AuthCode\", m.\"BankId\", t.\"BatchNo\"::text AS \"BatchNo\", t.\"CardHolderName\", t.\"CardNo\", " +
            "c.\"Describtion\" AS \"Currency\", t.\"CurrencyId\", t.\"Date\", t.\"ExtraInformation\", t.\"FeeAmount\", t.\"HostRefId\" AS \"HostRefID\", t.\"InstallCampaign\", t.\"IsOfflinePinValid\", " +
            "t.\"IsOnlinePinValid\", m.\"Address1\" AS \"MerchantAddress\", t.\"MerchantId\"::text AS \"MerchantId\", m.\"MerchantName\", t.\"MerchantRefId\"::text AS \"MerchantRefId\", t.\"OrderId\" AS \"MerchRefTxn\", " +
            "t.\"ExternalReceiptNo\" AS \"ReceiptNo\", t.\"ReceiptToken\", COALESCE(t.\"ResponseCode\", -1) AS \"ResponseCode\", t.\"RRN\"::text AS \"RRN\", t.\"STAN\", t.\"TerminalId\", tm.\"Name\" AS \"TerminalName\", " +
            "t.\"TerminalNodeId\"::text AS \"TerminalNodeId\", t.\"TipAmount\"::int AS \"TipAmount\", tx.\"Describtion\" AS \"TransactionMethod\", t.\"TxnTypeId\", t.\"AggregatorId\"::text AS \"AggregatorId\", t.\"Signature\" " +
            "FROM \"Transaction\" t JOIN \"Merchant\" m ON m.\"MerchantRefId\" = t.\"MerchantRefId\" LEFT JOIN \"Currency\" c ON c.\"Id\" = t.\"CurrencyId\" " +
            "LEFT JOIN \"Terminal\" tm ON tm.\"NodeId\" = t.\"TerminalNodeId\" LEFT JOIN \"TransactionMethod\" tx ON tx.\"Id\" = t.\"TransactionMethodId\" ";

        /// <summary>
        /// Where several transactions share a receipt token, the newest one's receipt is returned.
        /// </summary>
        public static TransactionReceipt GetTransactionReceipt(string receiptToken)
        {
            return DataAccess.QueryFirst<TransactionReceipt>(ReceiptSql + "WHERE t.\"ReceiptToken\" = @receiptToken ORDER BY t.\"ID\" DESC LIMIT 1", new { receiptToken });
        }

        /// <summary>
        /// The receipt of the transaction with the given id
        /// </summary>
        public static TransactionReceipt GetTransactionReceipt(long transactionId)
        {
            return DataAccess.QueryFirst<TransactionReceipt>(ReceiptSql + "WHERE t.\"ID\" = @transactionId", new { transactionId });
        }

        /// <summary>
        /// The receipts of the transactions stored under the external receipt number
        /// </summary>
        public static List<TransactionReceipt> GetTransactionReceiptByExternalReceiptNo(string externalReceiptNo)
        {
            // Receipts come oldest first.
            return DataAccess.Query<TransactionReceipt>(ReceiptSql + "WHERE t.\"ExternalReceiptNo\" = @externalReceiptNo ORDER BY t.\"ID\"", new { externalReceiptNo });
        }

        /// <summary>
        /// The void done in the terminal's batch on the transaction with the STAN
        /// </summary>
        public static Transaction GetVoidTransactionByStan(int batchId, int nodeId, int merchantRefId, string stan)
        {
            // Here the batch and STAN are the voided transaction's (o), and the void (v) is
            // returned; a repeated void gives the newest.
            return DataAccess.QueryFirst<Transaction>("SELECT v.* FROM \"Transaction\" v JOIN \"Transaction\" o ON o.\"ID\" = v.\"OriginalTxnId\" WHERE o.\"BatchNo\" = @batchId AND o.\"TerminalNodeId\" = @nodeId " +
                "AND o.\"MerchantRefId\" = @merchantRefId AND o.\"STAN\" = @stan AND v.\"TxnTypeId\" IN (@void, @voidPreAuth) ORDER BY v.\"ID\" DESC LIMIT 1",
                new { batchId, nodeId, merchantRefId, stan, @void = (int)TransactionTypeEnums.Void, voidPreAuth = (int)TransactionTypeEnums.VoidPreAuth });
        }
        /// <summary>
        /// The transaction that carries the payment's extra information (Benefit's payment id)
        /// </summary>
        /// <summary>
        /// The latest transaction of the terminal (node) stored under the external receipt number
        /// </summary>
        public static Transaction GetTransactionByExternalReceiptNumberAndTerminalNode(string externalReceiptNo, long terminalNodeId)
        {
            return DataAccess.QueryFirst<Transaction>("SELECT * FROM \"Transaction\" WHERE \"ExternalReceiptNo\" = @externalReceiptNo AND \"TerminalNodeId\" = @terminalNodeId ORDER BY \"ID\" DESC LIMIT 1",
                new { externalReceiptNo, terminalNodeId });
        }

        /// <summary>
        /// The merchant's newest approved card payment (a card number, no original transaction: not its refund, void or capture) with the unique
        /// reference number, of the terminal (node) where one is given
        /// </summary>
        public static Transaction GetApprovalCardTransactionSelectByURN(string urn, int merchantRefId, int terminalNodeId)
        {
            // A terminalNodeId of 0 means any terminal of the merchant.
            return DataAccess.QueryFirst<Transaction>("SELECT * FROM \"Transaction\" WHERE \"URN\" = @urn AND \"MerchantRefId\" = @merchantRefId AND (@terminalNodeId = 0 OR \"TerminalNodeId\" = @terminalNodeId) " +
                "AND \"ResponseCode\" = 0 AND \"CardNo\" IS NOT NULL AND \"OriginalTxnId\" IS NULL ORDER BY \"ID\" DESC LIMIT 1", new { urn, merchantRefId, terminalNodeId });
        }

        /// <summary>
        /// The merchant's approved card transaction (a card number) with the id, of the terminal (node) where one is given
        /// </summary>
        public static Transaction GetApprovalCardTransactionSelectByTxnId(long txnId, int merchantRefId, int terminalNodeId)
        {
            // A terminalNodeId of 0 means any terminal; the id alone picks the row, so there is no
            // ordering.
            return DataAccess.QueryFirst<Transaction>("SELECT * FROM \"Transaction\" WHERE \"ID\" = @txnId AND \"MerchantRefId\" = @merchantRefId AND (@terminalNodeId = 0 OR \"TerminalNodeId\" = @terminalNodeId) " +
                "AND \"ResponseCode\" = 0 AND \"CardNo\" IS NOT NULL", new { txnId, merchantRefId, terminalNodeId });
        }

        /// <summary>
        /// Keeps the card holder's signature of the transaction, which its receipt shows
        /// </summary>
        public static void UpdateTransactionSignature(long txnId, byte[] signature)
        {
            DataAccess.Execute("UPDATE \"Transaction\" SET \"Signature\" = @signature WHERE \"ID\" = @txnId", new { txnId, signature });
        }

        /// <summary>
        /// One page (10 rows where no size is given) of the terminal's transactions with the merchant, the newest first: of the batch,
        /// between the dates, only those that paid an invoice, of the invoice number, each where given; with how many there are
        /// </summary>
        public static List<Transaction> SearchTerminalTransactions(int nodeId, int merchantRefId, int? batchNo, DateTime? dateFrom, DateTime? dateTo,
            bool invoicesOnly, string invoiceNumber, int pageSize, int currentPage, out int totalCount)
        {
            // Both the count and the page use this same filter, so totalCount matches the rows
            // that can be paged through.
            const string where = "WHERE \"TerminalNodeId\" = @nodeId AND \"MerchantRefId\" = @merchantRefId AND (@batchNo::int IS NULL OR \"BatchNo\" = @batchNo::int) " +
                "AND (@dateFrom::timestamp IS NULL OR \"Date\" >= @dateFrom::timestamp) AND (@dateTo::timestamp IS NULL OR \"Date\" <= @dateTo::timestamp) " +
                "AND (NOT @invoicesOnly OR \"InvoiceNumber\" IS NOT NULL) AND (@invoiceNumber::text IS NULL OR \"InvoiceNumber\" = @invoiceNumber::text)";
            // A size of zero or less falls back to 10.
            pageSize = pageSize > 0 ? pageSize : 10;
            // Pages count from 1, and a page below 2 is the first. Example: page 3 of size 10
            // skips 20 rows.
            var parameters = new { nodeId, merchantRefId, batchNo, dateFrom, dateTo, invoicesOnly, invoiceNumber, limit = pageSize, offset = (currentPage > 1 ? currentPage - 1 : 0) * pageSize };
            totalCount = DataAccess.QueryFirst<int>("SELECT COUNT(*)::int FROM \"Transaction\" " + where, parameters);
            return DataAccess.Query<Transaction>("SELECT * FROM \"Transaction\" " + where + " ORDER BY \"ID\" DESC LIMIT @limit OFFSET @offset", parameters);
        }

        public static Transaction GetTransactionByExtraInformation(string extraInfo)
        {
            return DataAccess.QueryFirst<Transaction>("SELECT * FROM \"Transaction\" WHERE \"ExtraInformation\" = @extraInfo ORDER BY \"ID\" DESC LIMIT 1", new { extraInfo });
        }
        public static List<Transaction> GeoSearchTransaction(GeoSearchTransactionReq requestParameter)
        {
            // Only BankId is read from the request. Rows whose latitude or longitude is 0 are left
            // out as having no position.
            return DataAccess.Query<Transaction>("SELECT t.* FROM \"Transaction\" t JOIN \"Merchant\" m ON m.\"MerchantRefId\" = t.\"MerchantRefId\" " +
                "WHERE (@BankId::bigint IS NULL OR m.\"BankId\" = @BankId::bigint) AND t.\"Lat\" <> 0 AND t.\"Lng\" <> 0 ORDER BY t.\"ID\" DESC", new { requestParameter.BankId });
        }

        public static List<TransactionsDataGrouped> GetAllTransactionsData()
        {
            return GetTransactionDataByBankIdNew(null, DateTime.MinValue);
        }

        /// <summary>
        /// How many captures were approved against the pre-authorization
        /// </summary>
        public static int GetCountCapturedOfTransaction(long iD)
        {
            // Every approved transaction that names this one as its original is counted, whatever
            // its type.
            return DataAccess.QueryFirst<int>("SELECT COUNT(*)::int FROM \"Transaction\" WHERE \"OriginalTxnId\" = @iD AND \"ResponseCode\" = 0", new { iD });
        }

        /// <summary>
        /// The transaction as the transaction screen shows it (the stored row itself: a subclass would not serialize as the declared type)
        /// </summary>
        public static Transaction GetFetchTransaction(long transactionId)
        {
            return DataAccess.QueryFirst<Transaction>("SELECT * FROM \"Transaction\" WHERE \"ID\" = @transactionId", new { transactionId });
        }

        public static List<TransactionsDataGrouped> GetTransactionDataByBankId(long? bankId, DateTime fromDate)
        {
            return GetTransactionDataByBankIdNew(bankId, fromDate);
        }

        public static List<TransactionsDataGrouped> GetTransactionDataByBankIdNew(long? bankId, DateTime? fromDate)
        {
            // Only approved transactions are summed. Grouping by merchant id and currency keeps
            // merchants with the same name apart and never adds amounts of different currencies.
            return DataAccess.Query<TransactionsDataGrouped>("SELECT m.\"MerchantName\", t.\"CurrencyId\" AS \"CurrencyID\", SUM(t.\"Amount\") AS \"Amount\" " +
                "FROM \"Transaction\" t JOIN \"Merchant\" m ON m.\"MerchantRefId\" = t.\"MerchantRefId\" WHERE t.\"ResponseCode\" = 0 AND (@bankId::bigint IS NULL OR m.\"BankId\" = @bankId::bigint) " +
                "AND (@fromDate::timestamp IS NULL OR t.\"Date\" >= @fromDate::timestamp) GROUP BY m.\"MerchantRefId\", m.\"MerchantName\", t.\"CurrencyId\" ORDER BY \"Amount\" DESC", new { bankId, fromDate });
        }

        public static List<SearchTerminalsLastTransactionResult> SearchTerminalsLastTransactionsByMerchantBranchId(SearchTerminalsLastTransactionReq requestParameter)
        {
            // Each terminal's single newest transaction is taken first and kept only if it is of
            // the branch. A terminal whose newest transaction is elsewhere, or that has none, is
            // absent. TotalCount repeats the number of rows kept on every row.
            return DataAccess.Query<SearchTerminalsLastTransactionResult>("SELECT t.*, COUNT(*) OVER () AS \"TotalCount\", tm.\"Name\" AS \"TerminalName\" FROM \"Terminal\" tm JOIN LATERAL (SELECT * FROM \"Transaction\" x WHERE x.\"TerminalNodeId\" = tm.\"NodeId\" ORDER BY x.\"ID\" DESC LIMIT 1) t ON TRUE WHERE t.\"MerchantBranchId\" = @MerchantBranchId ORDER BY t.\"ID\" DESC", new { requestParameter.MerchantBranchId });
        }

        public static List<SearchTerminalsLastTransactionResult> SearchTerminalsLastTransactionsByMerchantRefId(SearchTerminalsLastTransactionReq requestParameter)
        {
            // As above, but the newest transaction must be of the merchant for the terminal to
            // appear.
            return DataAccess.Query<SearchTerminalsLastTransactionResult>("SELECT t.*, COUNT(*) OVER () AS \"TotalCount\", tm.\"Name\" AS \"TerminalName\" FROM \"Terminal\" tm JOIN LATERAL (SELECT * FROM \"Transaction\" x WHERE x.\"TerminalNodeId\" = tm.\"NodeId\" ORDER BY x.\"ID\" DESC LIMIT 1) t ON TRUE WHERE t.\"MerchantRefId\" = @MerchantRefId ORDER BY t.\"ID\" DESC", new { requestParameter.MerchantRefId });
        }

        public static List<SearchTransactionResult> SearchTransactions(SearchTransactionReq requestParameter)
        {
            // A 0, empty or null criterion drops its filter. The card number matches anywhere
            // within the stored number. TotalCount and TotalAmount cover all matching rows and
            // repeat on each. With a bank given, only transactions whose merchant row exists can
            // match, since the merchant is LEFT JOINed.
            return DataAccess.Query<SearchTransactionResult>("SELECT t.*, COUNT(*) OVER () AS \"TotalCount\", COALESCE(SUM(t.\"Amount\") OVER (), 0) AS \"TotalAmount\", b.\"Name\" AS \"BranchName\", " +
                "tt.\"DisplayName\" AS \"TransactionTypeName\", tm.\"Name\" AS \"TerminalName\", t.\"HostRefId\" AS \"HostRefID\", r.\"Description\" AS \"TransactionResponseCode\" " +
                "FROM \"Transaction\" t LEFT JOIN \"Merchant\" m ON m.\"MerchantRefId\" = t.\"MerchantRefId\" LEFT JOIN \"MerchantBranch\" b ON b.\"Id\" = t.\"MerchantBranchId\" " +
                "LEFT JOIN \"TransactionTypes\" tt ON tt.\"TransactionTypeId\" = t.\"TxnTypeId\" LEFT JOIN \"Terminal\" tm ON tm.\"NodeId\" = t.\"TerminalNodeId\" " +
                "LEFT JOIN \"TransactionResponse\" r ON r.\"Code\" = t.\"ResponseCode\" " +
                "WHERE (@BankId::bigint IS NULL OR m.\"BankId\" = @BankId::bigint) AND (@MerchantRefID = 0 OR t.\"MerchantRefId\" = @MerchantRefID) AND (@MerchantBranchId = 0 OR t.\"MerchantBranchId\" = @MerchantBranchId) " +
                "AND (@TerminalID = 0 OR t.\"TerminalNodeId\" = @TerminalID) AND (@TransactionTypeId = 0 OR t.\"TxnTypeId\" = @TransactionTypeId) AND (@HostRefID = 0 OR t.\"HostRefId\" = @HostRefID) " +
                "AND (@BatchNumber = 0 OR t.\"BatchNo\" = @BatchNumber) AND (@startDate::timestamp IS NULL OR t.\"Date\" >= @startDate::timestamp) AND (@endDate::timestamp IS NULL OR t.\"Date\" <= @endDate::timestamp) " +
                "AND (@minAmount::numeric IS NULL OR t.\"Amount\" >= @minAmount::numeric) AND (@maxAmount::numeric IS NULL OR t.\"Amount\" <= @maxAmount::numeric) AND (COALESCE(@STAN::text, '') = '' OR t.\"STAN\" = @STAN::text) " +
                "AND (COALESCE(@URN::text, '') = '' OR t.\"URN\" = @URN::text) AND (COALESCE(@CardNumber::text, '') = '' OR t.\"CardNo\" LIKE '%' || @CardNumber::text || '%') " +
                "AND (@ResponseCode::int IS NULL OR t.\"ResponseCode\" = @ResponseCode::int) ORDER BY t.\"ID\" DESC", requestParameter);
        }

        public static List<SearchTransactionResult> SearchTransactionsGrid(SearchTransactionReq requestParameter)
        {
            return SearchTransactions(requestParameter);
        }
        /// <summary>
        /// Both dates are inclusive. The MDR is taken from the aggregator's rates where
        /// AggregatorId is set, which also makes IsSettledByAggregator true. MDRCalculatedRate is
        /// the percentage rate, and AMSTransactionId is 0 where no AMS row names the transaction.
        /// </summary>
        public static List<MerchantSettlementTransaction> GetMerchantSettlementTransactions(long? bankId, int? merchantRefId, DateTime? dateFrom, DateTime dateTo)
        {
            // the approved transactions of the bank's merchants (or the merchant asked) in the period, each with its MDR by its merchant's rates (its aggregator's where it settles it)
            return DataAccess.Query<MerchantSettlementTransaction>("SELECT t.*, m.\"CategoryCodeId\" AS \"CategoryCodeID\", m.\"IsSVAAccount\", m.\"MerchantName\", t.\"MerchantRefId\" AS \"OriginalMerchantRefId\", t.\"AggregatorId\" IS NOT NULL AS \"IsSettledByAggregator\", " +
                "COALESCE(tt.\"DTFTxnActionCode\", 0) AS \"DTFTxnActionCode\", tm.\"Name\" AS \"TerminalName\", c.\"Describtion\" AS \"Currency\", COALESCE(a.\"AMSTransactionId\", 0) AS \"AMSTransactionId\", " +
                "i.\"MDRCalculateValue\" AS \"MDRCalculatedValue\", i.\"MDRValue\" AS \"MDRCalculatedRate\", i.\"MDRCalculationMethod\", COALESCE(t.\"MerchantBranchId\", 0)::int AS \"MerchantBranchId\" " +
                "FROM \"Transaction\" t JOIN \"Merchant\" m ON m.\"MerchantRefId\" = t.\"MerchantRefId\" LEFT JOIN \"TransactionTypes\" tt ON tt.\"TransactionTypeId\" = t.\"TxnTypeId\" " +
                "LEFT JOIN \"Terminal\" tm ON tm.\"NodeId\" = t.\"TerminalNodeId\" LEFT JOIN \"Currency\" c ON c.\"Id\" = t.\"CurrencyId\" LEFT JOIN \"AMSTransactions\" a ON a.\"TxnId\" = t.\"ID\" " +
                "LEFT JOIN LATERAL " + MDRInformation("COALESCE(t.\"AggregatorId\"::int, t.\"MerchantRefId\")") + " i ON TRUE " +
                "WHERE t.\"ResponseCode\" = 0 AND m.\"BankId\" = @bankId::bigint AND (@merchantRefId::int IS NULL OR t.\"MerchantRefId\" = @merchantRefId::int) " +
                "AND t.\"Date\" >= @dateFrom::timestamp AND t.\"Date\" <= @dateTo::timestamp ORDER BY t.\"ID\"", new { bankId, merchantRefId, dateFrom, dateTo });
        }

        /// <summary>
        /// The AMS rows drive this query. Type, merchant, date and amount come from the AMS row,
        /// and the transaction's merchant is kept as OriginalMerchantRefId. Where no transaction
        /// matches, its columns are null and ID is 0. The day is compared by date, so all of
        /// settlementDate is covered.
        /// </summary>
        public static List<MerchantSettlementTransactionSVA> GetMerchantSettlementTransactionsSVA(long? bankId, DateTime? settlementDate)
        {
            // the SVA merchants' AMS transactions of the day with their transactions
            return DataAccess.Query<MerchantSettlementTransactionSVA>("SELECT t.*, a.\"AMSTransactionId\", a.\"NetAmount\", a.\"IsSettled\", a.\"TransactionTypeId\" AS \"TxnTypeId\", a.\"MerchantRefID\" AS \"MerchantRefId\", " +
                "t.\"MerchantRefId\" AS \"OriginalMerchantRefId\", a.\"CreateDateTime\" AS \"Date\", a.\"Amount\" AS \"TotalTransactionAmount\", COALESCE(t.\"ID\", 0) AS \"ID\" " +
                "FROM \"AMSTransactions\" a JOIN \"Merchant\" m ON m.\"MerchantRefId\" = a.\"MerchantRefID\" LEFT JOIN \"Transaction\" t ON t.\"ID\" = a.\"TxnId\" " +
                "WHERE m.\"BankId\" = @bankId::bigint AND m.\"IsSVAAccount\" AND a.\"CreateDateTime\"::date = @settlementDate::date ORDER BY a.\"AMSTransactionId\"", new { bankId, settlementDate });
        }

        /// <summary>
        /// Null merchant or dates leave those bounds open. Transactions with a null or empty card
        /// number are left out.
        /// </summary>
        public static List<NPSMerchantSettlementTransaction> GetNPSMerchantSettlementTransactions(long? bankId, int? merchantRefId, DateTime? dateFrom, DateTime? dateTo)
        {
            // the approved card transactions of the period for the NPS clearing file
            return DataAccess.Query<NPSMerchantSettlementTransaction>("SELECT t.*, m.\"CategoryCodeId\"::text AS \"CategoryCodeID\", m.\"MerchantName\", t.\"TransactionMethodId\"::text AS \"TransactionMethodId\" " +
                "FROM \"Transaction\" t JOIN \"Merchant\" m ON m.\"MerchantRefId\" = t.\"MerchantRefId\" WHERE t.\"ResponseCode\" = 0 AND m.\"BankId\" = @bankId::bigint " +
                "AND (@merchantRefId::int IS NULL OR t.\"MerchantRefId\" = @merchantRefId::int) AND (@dateFrom::timestamp IS NULL OR t.\"Date\" >= @dateFrom::timestamp) " +
                "AND (@dateTo::timestamp IS NULL OR t.\"Date\" <= @dateTo::timestamp) AND COALESCE(t.\"CardNo\", '') <> '' ORDER BY t.\"ID\"", new { bankId, merchantRefId, dateFrom, dateTo });
        }

        /// <summary>
        /// Approved transactions of the bank in the inclusive period that no AMS row names by
        /// TxnId.
        /// </summary>
        public static List<TransactionMissingAtAMS> GetTransactionMissingAtAMS(long? bankId, DateTime dateFrom, DateTime dateTo)
        {
            return DataAccess.Query<TransactionMissingAtAMS>("SELECT t.\"ID\" AS \"TransactionID\", t.\"TxnTypeId\" AS \"TransactionTypeId\", t.\"MerchantRefId\" AS \"MerchantRefID\", t.\"AggregatorId\", m.\"BankId\", " +
                "t.\"TipAmount\", t.\"FeeAmount\", COALESCE(t.\"Amount\", 0) AS \"AmountTrxn\", t.\"Date\" AS \"CreateDate\" FROM \"Transaction\" t JOIN \"Merchant\" m ON m.\"MerchantRefId\" = t.\"MerchantRefId\" " +
                "WHERE t.\"ResponseCode\" = 0 AND m.\"BankId\" = @bankId::bigint AND t.\"Date\" >= @dateFrom AND t.\"Date\" <= @dateTo " +
                "AND NOT EXISTS (SELECT 1 FROM \"AMSTransactions\" a WHERE a.\"TxnId\" = t.\"ID\") ORDER BY t.\"ID\"", new { bankId, dateFrom, dateTo });
        }

        public static void UpdateTransactionType(long id, TransactionTypeLookup transactionType, int responseCode)
        {
            // The type and the response code are written together, so one cannot change without
            // the other.
            DataAccess.Execute("UPDATE \"Transaction\" SET \"TxnTypeId\" = @type, \"ResponseCode\" = @responseCode WHERE \"ID\" = @id", new { id, type = (int)transactionType, responseCode });
        }

    }
}
