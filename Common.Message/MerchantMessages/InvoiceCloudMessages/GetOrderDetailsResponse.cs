/*
 * Response message returning the details of one order: amount, currency as both a long Currency
 * and a CurrencyName string, payer and notification fields, document file data and payment counts.
 * The date fields are nullable DateTime values, so any of them may be null, while LastSeen is held
 * as a string. MaxNumberOfPayment and NumberOfPayment are plain integers, so both default to zero
 * when unset.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages.InvoiceCloudMessages
{
    public class GetOrderDetailsResponse : TransformResponseBase
    {
        public decimal Amount { get; set; }
        public long BankId { get; set; }
        public string BillerRefNumber { get; set; }
        public string CallBackUrl { get; set; }
        public long Currency { get; set; }
        public string CurrencyName { get; set; }
        public string DocumentFileName { get; set; }
        public string DownloadFilePath { get; set; }
        public DateTime? ExpiryDateTime { get; set; }
        public string FileDescription { get; set; }
        public DateTime? FirstlyOpened { get; set; }
        public DateTime? InsertionDate { get; set; }
        public string LastSeen { get; set; }
        public int MaxNumberOfPayment { get; set; }
        public int MerchantRefId { get; set; }
        public string Message { get; set; }
        public string MobileNumber { get; set; }
        public int NotificationId { get; set; }
        public string NotificationValue { get; set; }
        public int NumberOfPayment { get; set; }
        /// <summary>
        /// A long here, while SavePayLinkOrderDocumentReq takes an int OrderId.
        /// </summary>
        public long OrderId { get; set; }
        public string OrderStatus { get; set; }
        public string OrderUrl { get; set; }
        public string PayerAddress { get; set; }
        public string PayerName { get; set; }
        public DateTime? PreferredDate { get; set; }
    }
}
