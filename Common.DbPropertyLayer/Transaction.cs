/*
 * Holds one payment transaction. It carries amounts, card and terminal details, response codes,
 * references, location, and flags such as refund, refunded, captured and reported.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class Transaction
    {
        public long? AggregatorId { get; set; }
        public decimal? Amount { get; set; }
        public string AuthCode { get; set; }
        public short? CurrencyId { get; set; }
        public DateTime? Date { get; set; }
        public string Email { get; set; }
        public string ExternalReceiptNo { get; set; }
        public string ExtraInformation { get; set; }
        public long ID { get; set; }
        public string InvoiceNumber { get; set; }
        public long? MerchantBranchId { get; set; }
        public decimal? MerchantId { get; set; }
        public int? MerchantRefId { get; set; }
        public string Mobile { get; set; }
        public string OrderId { get; set; }
        public long? OriginalTxnId { get; set; }
        public string ReceiptToken { get; set; }
        public int? ResponseCode { get; set; }
        public string STAN { get; set; }
        /// <summary>
        /// TerminalId is a non-nullable decimal and TerminalNodeId is a nullable int, so the two
        /// are separate values with separate types.
        /// </summary>
        public decimal TerminalId { get; set; }
        public int? TerminalNodeId { get; set; }
        public int TxnTypeId { get; set; }
        public string URN { get; set; }
        public bool IsRefund { get; set; }
        /// <summary>
        /// MemberwiseClone copies each field into a new Transaction. Every property is a value
        /// type, a nullable value type or an immutable string, so changes to the copy never reach
        /// the original. For example, setting Amount to 50 on the copy leaves the original's Amount
        /// as it was.
        /// </summary>
        public Transaction Shallowcopy()
        {
            return (Transaction)MemberwiseClone();
        }

        public string CardHolderName { get; set; }
        public bool IsRefunded { get; set; }
        public int Reported { get; set; }
        public string TahweelSchemeName { get; set; }
        public int? AcquirerId { get; set; }
        public string ApplicationId { get; set; }
        public string ApplicationLabel { get; set; }
        public string ApplicationName { get; set; }
        public int BatchNo { get; set; }
        public string CardNo { get; set; }
        public long DCCTxnId { get; set; }
        public int? FeeAmount { get; set; }
        public int? HostRefId { get; set; }
        public string InstallCampaign { get; set; }
        public string InvoiceReference1 { get; set; }
        public string InvoiceReference2 { get; set; }
        public string InvoiceReference3 { get; set; }
        public bool? IsOfflinePinValid { get; set; }
        public bool? IsOnlinePinValid { get; set; }
        /// <summary>
        /// Lat and Lng are plain doubles that read 0 when unset, so a location of 0,0 looks the
        /// same as no location.
        /// </summary>
        public double Lat { get; set; }
        public double Lng { get; set; }
        public string MerchantName { get; set; }
        public string PosConditionCode { get; set; }
        public decimal? RRN { get; set; }
        public decimal? TipAmount { get; set; }
        public decimal TotalAmountRefunded { get; set; }
        public int TransactionMethodId { get; set; }
        public long? SettlementId { get; set; }
        public bool IsCaptured { get; set; }
        /// <summary>
        /// TerminalTypeId is a string here, unlike the numeric TerminalTypeId on Terminal and
        /// TerminalR2P.
        /// </summary>
        public string TerminalTypeId { get; set; }
    }
}
