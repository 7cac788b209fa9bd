using System;

namespace Common.DbPropertyLayer
{
    /// <summary>
    /// A transaction as the transaction search answers it: with its merchant, branch, type, terminal and currency names,
    /// and the count and amount of all the rows that the search matched
    /// </summary>
    public class SearchTransactionResult : Transaction
    {
        public int TotalCount { get; set; }
        public decimal TotalAmount { get; set; }
        public string BranchName { get; set; }
        public string TransactionTypeName { get; set; }
        public string TerminalType { get; set; }
        public string TerminalName { get; set; }
        public int DecimalPlace { get; set; }
        public string Currency { get; set; }
        public string TransactionResponseCode { get; set; }
        public decimal? ConvFees { get; set; }
        public decimal? TrxnNetAmount { get; set; }
        public string BillerNumber { get; set; }
        public string MerchantReference { get; set; }
        public string AdditionalDataField { get; set; }
        public string MerchantAcquirerId { get; set; }
        public int? HostRefID { get; set; }
    }

    /// <summary>
    /// A settlement as the settlement search answers it
    /// </summary>
    public class SearchSettlementResult : Settlement
    {
        public int TotalCount { get; set; }
    }

    /// <summary>
    /// A terminal's last transaction as the search of a merchant's or branch's terminals answers it
    /// </summary>
    public class SearchTerminalsLastTransactionResult : Transaction
    {
        public int TotalCount { get; set; }
        public string TerminalName { get; set; }
    }

    /// <summary>
    /// An aggregator's withdrawal as the withdrawal history search answers it
    /// </summary>
    public class SearchWithdrawalHistoryResult : WithdrawalHistory
    {
        public int TotalCount { get; set; }
    }

    /// <summary>
    /// A sub-merchant's aggregator AMS totals as the aggregator AMS search answers them
    /// </summary>
    public class SearchAggAMSTransactionResult
    {
        public int MerchantRefID { get; set; }
        public string MerchantID { get; set; }
        public string MerchantName { get; set; }
        public int? SettlementAccountType { get; set; }
        public string SettBankAccNumber { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal TotalNetAmount { get; set; }
        public decimal BankMDR { get; set; }
        public decimal MerchnatMDR { get; set; }
        public decimal TotalConsumerAmount { get; set; }
        public decimal TotalWithdrawalAmount { get; set; }
        public decimal RemainingAmount { get; set; }
        public decimal WithdrawalAmount { get; set; }
        public int TotalTransactionCount { get; set; }
        public decimal TotalTransactionAmount { get; set; }
        public decimal TotalTransactionNetAmount { get; set; }
    }
}
