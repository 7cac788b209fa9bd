/*
 * Flat external request carrying the access key, action, card, merchant, terminal, payer,
 * transaction and credential values a bank notification may use. Apart from AccessKey and
 * HostRefId, every member is a string, so amounts and date-times travel as text in whatever format
 * the sender set. HostRefId is the one numeric member and, being nullable, can be left null.
 */
using Common.Message.IntegrationMessages;
using SOLRANEX.HostsCommunicatorEngine;
using Common.Constants;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.BankNotificationManagement
{
    public class SharedReq : ExternalRequestBase
    {
        public AccessKey AccessKey { get; set; }
        public string Action { get; set; }
        public string CardHolderName { get; set; }
        public string ExternalReceiptNo { get; set; }
        public string GeneratedOTP { get; set; }
        public long? HostRefId { get; set; }
        public string MaskCard { get; set; }
        public string MerchantId { get; set; }
        public string MerchantMessage { get; set; }
        public string MerchantName { get; set; }
        public string Message { get; set; }
        public string Password { get; set; }
        public string PayerName { get; set; }
        public string PayLinkUrl { get; set; }
        public string SrcAccount { get; set; }
        public string SupportTicketMessage { get; set; }
        public string TerminalId { get; set; }
        public string TranCode { get; set; }
        /// <summary>
        /// TransactionAmount is text, so this class does no numeric parsing or rounding.
        /// </summary>
        public string TransactionAmount { get; set; }
        public string TransactionDateTime { get; set; }
        public string TransactionId { get; set; }
        public string UserName { get; set; }
    }
}
