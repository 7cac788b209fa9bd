/*
 * Asks to confirm a refund of an amount against a transaction reference for a merchant and
 * terminal, with the reason and who created it.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.PWMS
{
    public class ConfirmRefundTransferReq
    {
        public decimal Amount { get; set; }
        public int ChannelId { get; set; }
        public bool EnableMultiRefundPerBank { get; set; }
        public string MID { get; set; }
        public string RefundReason { get; set; }
        /// <summary>
        /// RefundSource and RefundUserCreatorId are nullable, so a request may leave them unset.
        /// </summary>
        public int? RefundSource { get; set; }
        public int? RefundUserCreatorId { get; set; }
        public string SecureHash { get; set; }
        public string TahweelTxnId { get; set; }
        public string TID { get; set; }
    }
}
