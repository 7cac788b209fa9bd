/*
 * Plain data object for a row of a bulk order upload, with no message base class. Every order
 * field is a string, including Amount, ExpiryDateTime and MaxNumberOfPayment, so values are held
 * as text rather than as parsed types.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages.InvoiceCloudMessages
{
    public class BulkOrderUploadDto
    {
        public string Amount { get; set; }
        public string BillerRefNumber { get; set; }
        public string CallBackUrl { get; set; }
        public string Currency { get; set; }
        public string ExpiryDateTime { get; set; }
        public string MaxNumberOfPayment { get; set; }
        public string Message { get; set; }
        public string NotificationMethod { get; set; }
        public string NotificationValue { get; set; }
        public string OriginalData { get; set; }
        public string PayerName { get; set; }
        /// <summary>
        /// The only integer field; every other order value on this row is text.
        /// </summary>
        public int RowNumber { get; set; }
        /// <summary>
        /// Holds a typed Terminal record next to the raw TerminalId string below, and the two are
        /// set independently.
        /// </summary>
        public Terminal Terminal { get; set; }
        public string TerminalId { get; set; }
    }
}
