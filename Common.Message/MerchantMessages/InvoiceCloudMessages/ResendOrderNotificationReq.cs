/*
 * Request message naming an order by its string OrderKey together with decimal merchant and
 * terminal ids and the notification fields; NotificationId is a string here.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages.InvoiceCloudMessages
{
    public class ResendOrderNotificationReq : TransformRequestBase
    {
        public decimal MerchantId { get; set; }
        public string Message { get; set; }
        public string NotificationId { get; set; }
        public string NotificationValue { get; set; }
        public string OrderKey { get; set; }
        public decimal TerminalId { get; set; }
    }
}
