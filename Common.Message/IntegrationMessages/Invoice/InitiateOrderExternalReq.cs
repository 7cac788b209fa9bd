/*
 * Order creation request carrying amount, currency, payer, notification, expiry and merchant
 * details. The types are mixed: MerchantId and TerminalId are decimal, Currency is long, and
 * TxnDateTime is a string while the insertion and expiry times are nullable DateTime.
 */
using System;

namespace Common.Message.IntegrationMessages.Invoice
{
    public class InitiateOrderExternalReq
    {
        public decimal Amount { get; set; }
        public string BillerRefNumber { get; set; }
        public string CallBackURL { get; set; }
        public long Currency { get; set; }
        public string Description { get; set; }
        public string EmailSenderAddress { get; set; }
        public DateTime? ExpiryDateTime { get; set; }
        public string hmac { get; set; }
        public DateTime? InsertionDateTime { get; set; }
        public bool IsCard { get; set; }
        public bool IsCubeRequest { get; set; }
        public bool IsmVisa { get; set; }
        public bool IsTahweel { get; set; }
        /// <summary>
        /// MaxNumberOfPayment is nullable, so it can be sent unset rather than as zero.
        /// </summary>
        public int? MaxNumberOfPayment { get; set; }
        public decimal MerchantId { get; set; }
        public string MerchantName { get; set; }
        public string Notes { get; set; }
        /// <summary>
        /// NotificationMethod and PaymentMethod are plain ints, not enums.
        /// </summary>
        public int NotificationMethod { get; set; }
        public string NotificationValue { get; set; }
        public string PayerName { get; set; }
        public int PaymentMethod { get; set; }
        public string SMSSenderName { get; set; }
        public decimal TerminalId { get; set; }
        public string TerminalPublicKey { get; set; }
        public string TxnDateTime { get; set; }
        public string BankURL { get; set; }
        public string MerchantPayLinkUrl { get; set; }
    }
}
