/*
 * An advice about a transaction, tied to the original transaction id and carrying the sender and
 * receiver merchants, a QR code, the amount, a convenience fee and tips.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.PWMS
{
    public class PWMSForceAdviceReq
    {
        public string AdviceId { get; set; }
        public decimal? Amount { get; set; }
        public decimal? ConvenienceFee { get; set; }
        public string OriginalTransactionId { get; set; }
        public string QRcode { get; set; }
        public string ReceiverMerchantId { get; set; }
        public string ReceiverName { get; set; }
        public string SecureHash { get; set; }
        public string SenderMerchantId { get; set; }
        /// <summary>
        /// Tips is a string while Amount and ConvenienceFee are nullable decimals, so each needs
        /// its own conversion and null handling.
        /// </summary>
        public string Tips { get; set; }
        public string TransactionType { get; set; }
    }
}
