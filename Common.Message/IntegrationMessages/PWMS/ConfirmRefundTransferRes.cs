/*
 * Result of confirming a refund: a success flag and message, the external reference, and who
 * received the money (name, account and scheme).
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.PWMS
{
    public class ConfirmRefundTransferRes
    {
        public string ExternalTxnId { get; set; }
        public string Message { get; set; }
        public string ReceiverAccountNumber { get; set; }
        public string ReceiverName { get; set; }
        public string ReceiverScheme { get; set; }
        public bool Success { get; set; }
        /// <summary>
        /// TxnDate is nullable, so a response can carry no date.
        /// </summary>
        public DateTime? TxnDate { get; set; }
    }
}
