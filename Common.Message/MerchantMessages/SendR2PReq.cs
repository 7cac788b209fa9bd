/*
 * Request to send an R2P to a mobile number from a terminal, carrying the amount, bill and
 * transaction references, payer and payee texts, and convenience-fee settings.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages
{
    public class SendR2PReq : TransformRequestBase
    {
        public string BillNumber { get; set; }
        public string CustomerLabel { get; set; }
        /// <summary>
        /// The fixed and percentage convenience fees are separate decimals, and each reads zero
        /// when not set.
        /// </summary>
        public decimal FixedConvenienceFees { get; set; }
        public string LoyaltyNumber { get; set; }
        /// <summary>
        /// Nullable, unlike TerminalNodeId, so a request can name a terminal without giving a
        /// merchant reference.
        /// </summary>
        public int? MerchantRefId { get; set; }
        public string MobileNumber { get; set; }
        public string PayeeNote { get; set; }
        public string PayerMessage { get; set; }
        public decimal PercentageConvenienceFees { get; set; }
        public string PurposeOfTransaction { get; set; }
        public string ReceiverMobileNumber { get; set; }
        public string ReceiverType { get; set; }
        public long TerminalNodeId { get; set; }
        /// <summary>
        /// Defaults to false when not set.
        /// </summary>
        public bool TipsEnabled { get; set; }
        public string TransactionReference { get; set; }
        public decimal TxnAmount { get; set; }
    }
}
