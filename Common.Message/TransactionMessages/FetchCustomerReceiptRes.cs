/*
 * Response describing a receipt: merchant and terminal identity, cardholder name and masked card
 * text, transaction time and total, rendered receipt and mail content, and a NotificationObject.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TransactionMessages
{
    public class FetchCustomerReceiptRes : TransformResponseBase
    {
        /// <summary>
        /// BankHasTemplate is a plain bool and reads false when not set.
        /// </summary>
        public bool BankHasTemplate { get; set; }
        public long BankId { get; set; }
        public string CardHolderName { get; set; }
        public int? CurrencyId { get; set; }
        public string MailBody { get; set; }
        public string MailSubject { get; set; }
        public string MaskCard { get; set; }
        /// <summary>
        /// MerchantId, MerchantRefId and TerminalNodeId are strings here, while TerminalId is a
        /// decimal and TransactionId a long.
        /// </summary>
        public string MerchantId { get; set; }
        public string MerchantName { get; set; }
        public string MerchantRefId { get; set; }
        public NotificationObject NotificationObject { get; set; }
        public string Receipt { get; set; }
        public string ReceiptNo { get; set; }
        public string ReceiptToken { get; set; }
        public int ResponseCode { get; set; }
        public decimal TerminalId { get; set; }
        public string TerminalNodeId { get; set; }
        /// <summary>
        /// TransactionDateTime is non-nullable, so an unset value reads as DateTime.MinValue rather
        /// than null.
        /// </summary>
        public DateTime TransactionDateTime { get; set; }
        public long TransactionId { get; set; }
        public decimal? TransTotalAmount { get; set; }
    }
}
