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
        public decimal MerchantId { get; set; }
        public int? MerchantRefId { get; set; }
        public string Mobile { get; set; }
        public string OrderId { get; set; }
        public long? OriginalTxnId { get; set; }
        public string ReceiptToken { get; set; }
        public int ResponseCode { get; set; }
        public string STAN { get; set; }
        public decimal TerminalId { get; set; }
        public long TerminalNodeId { get; set; }
        public int TxnTypeId { get; set; }
        public string URN { get; set; }
        public bool IsRefund { get; set; }
        public Transaction Shallowcopy()
        {
            return (Transaction)MemberwiseClone();
        }

        public string CardHolderName { get; set; }
        public bool IsRefunded { get; set; }
        public int Reported { get; set; }
        public string TahweelSchemeName { get; set; }
    }
}
