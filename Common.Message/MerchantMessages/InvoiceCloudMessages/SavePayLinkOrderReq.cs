/*
 * Request message carrying the fields of a pay link order: amount, currency, payer, notification
 * settings and sender details, with a decimal MerchantId and an integer NodeId. ExpiryDateTime and
 * InsertionDateTime are nullable and may be left null; the non-nullable numbers default to zero.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages.InvoiceCloudMessages
{
    public class SavePayLinkOrderReq : TransformRequestBase
    {
        public string AdditionalInfo { get; set; }
        public decimal Amount { get; set; }
        public string BillerRefNumber { get; set; }
        public string CallBackUrl { get; set; }
        public long Currency { get; set; }
        public string Description { get; set; }
        public string EmailSenderAddress { get; set; }
        public DateTime? ExpiryDateTime { get; set; }
        public DateTime? InsertionDateTime { get; set; }
        /// <summary>
        /// Nullable, unlike the other counts, so an unset maximum stays null rather than zero;
        /// SavePayLinkOrderRes declares it with the same nullable type.
        /// </summary>
        public int? MaxNumberOfPayment { get; set; }
        public decimal MerchantId { get; set; }
        public int NodeId { get; set; }
        public int NotificationMethod { get; set; }
        public string NotificationValue { get; set; }
        public string PayerName { get; set; }
        public int PaymentMethod { get; set; }
        public string SMSSenderName { get; set; }
    }
}
