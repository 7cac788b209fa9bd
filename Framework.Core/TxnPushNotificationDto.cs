/*
 * Plain data holder with no logic. It carries transaction, merchant and terminal identifiers, a
 * notify URL with its secret key, and the amount, tip, currency, references and payer details,
 * most of them as strings.
 */
using SOLRANEX.Utilities;

namespace Framework.Core
{
    public class TxnPushNotificationDto
    {
        public long TxnId { get; set; }
        public long? OriginalTxnId { get; set; }
        public decimal? MerchantId { get; set; }
        public decimal TerminalId { get; set; }
        public string NotifyURL { get; set; }
        /// <summary>
        /// Holds a secret key alongside ordinary fields, so it travels wherever this object is
        /// copied or serialized.
        /// </summary>
        public string NotifySecretkey { get; set; }
        public int MerchantRefId { get; set; }
        public int? TerminalNodeId { get; set; }
        public string DateTimeLocalTrxn { get; set; }
        public string AuthorizationDateTime { get; set; }
        public TransactionTypeLookup TxnType { get; set; }
        public string Message { get; set; }
        public string PaidThrough { get; set; }
        public string SystemReference { get; set; }
        public string NetworkReference { get; set; }
        public string MerchantReference { get; set; }
        /// <summary>
        /// Amount and Tip are strings, so their number format is set by whatever code fills them.
        /// </summary>
        public string Amount { get; set; }
        public string Tip { get; set; }
        public string Currency { get; set; }
        public string PayerAccount { get; set; }
        public string PayerName { get; set; }
        public string ActionCode { get; set; }
        public int? SID { get; set; }
        public string Token { get; set; }
        public string Scheme { get; set; }
    }
}
