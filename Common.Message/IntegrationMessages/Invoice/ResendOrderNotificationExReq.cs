/*
 * Asks to resend an order's notification by OrderKey, with decimal merchant and terminal ids,
 * URLs, message and notification data. Its ismVisa and isTahweel flags are cased differently from
 * those in SendOrderReminderExternalReq.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.Invoice
{
    public class ResendOrderNotificationExReq
    {
        public string BankURL { get; set; }
        public bool ismVisa { get; set; }
        public bool isTahweel { get; set; }
        public decimal MerchantId { get; set; }
        public string MerchantName { get; set; }
        public string MerchantPayLinkUrl { get; set; }
        public string Message { get; set; }
        public string NotificationId { get; set; }
        public string NotificationValue { get; set; }
        public string OrderKey { get; set; }
        public decimal TerminalId { get; set; }
    }
}
