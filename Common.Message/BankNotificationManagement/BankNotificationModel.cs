/*
 * Values a bank notification may use: merchant, terminal and card details, payer and card holder
 * names, amount, receipt and ids as text, plus an OTP, user name, password, pay link and support
 * ticket message. Only TransactionDateTime is a DateTime, which holds DateTime.MinValue when
 * unset, and HostRefId is a nullable long.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.BankNotificationManagement
{
    public class BankNotificationModel
    {
        public string Action { get; set; }
        public string CardHolderName { get; set; }
        public string ExternalReceiptNo { get; set; }
        public string GeneratedOtp { get; set; }
        public long? HostRefId { get; set; }
        public string MaskCard { get; set; }
        public string MerchantId { get; set; }
        public string MerchantMessage { get; set; }
        public string MerchantName { get; set; }
        public string MerchantRefId { get; set; }
        public string Password { get; set; }
        public string PayerName { get; set; }
        public string PayLinkUrl { get; set; }
        public string SupportTicketMessage { get; set; }
        public string TerminalId { get; set; }
        public string TerminalNodeId { get; set; }
        public string TransactionAmount { get; set; }
        public DateTime TransactionDateTime { get; set; }
        public string TransactionId { get; set; }
        public string UserName { get; set; }
    }
}
