using System;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Whether the payment was made and through what (card, mVisa, the wallet, MoMo Pay), with its transaction:
    /// its amount in the currency's smallest unit, date (TxnDate yyMMddHHmmss), ids and references
    /// </summary>
    public class CheckTxnStatusRes : PayLinkResponseBase
    {
        public int AmountTrxn { get; set; }
        public long CubeTxnId { get; set; }
        public DateTime? Date { get; set; }
        public string ExternalTxnId { get; set; }
        public bool IsAlreadyPaid { get; set; }
        public bool IsCancelled { get; set; }
        public bool IsMoMoPayPaid { get; set; }
        public bool IsMVisaPaid { get; set; }
        public bool IsPaid { get; set; }
        public bool IsReachedMaxNumOfPayment { get; set; }
        public bool IsTahweelPaid { get; set; }
        public string MerchantReference { get; set; }
        public string NetworkReference { get; set; }
        public string PaidThrough { get; set; }
        public string Payer { get; set; }
        public string PayerName { get; set; }
        public string Reason { get; set; }
        public string Reference { get; set; }
        public string Scheme { get; set; }
        public long SystemReference { get; set; }
        public string SystemTxnId { get; set; }
        public string TxnDate { get; set; }
    }
}
