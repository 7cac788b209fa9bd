/*
 * Carries an invoice payment notification. It holds the amount, currency and references, the
 * merchant, terminal and service ids, and the payment method as an InvoicePaymentMethod value.
 * Field data comes at two levels: directly in Fields, and again inside each ServiceExData of
 * Services.
 */
using Common.Constants;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.Invoice
{
    public class NotifyInvoiceExReq
    {
        public decimal Amount { get; set; }
        public string BillerId { get; set; }
        public long BraroNiaRefNo { get; set; }
        public string Currency { get; set; }
        /// <summary>
        /// Fields and Services stay null on a new instance until they are assigned.
        /// </summary>
        public List<FieldExData> Fields { get; set; }
        public string InvoiceNumber { get; set; }
        public bool IsLocalInvoice { get; set; }
        public string MerchantId { get; set; }
        public InvoicePaymentMethod PaymentMethod { get; set; }
        public string ReceiptNo { get; set; }
        public string ReceiptToken { get; set; }
        public string ServiceId { get; set; }
        public List<ServiceExData> Services { get; set; }
        public int StatusCode { get; set; }
        public string SystemTraceNum { get; set; }
        public string TerminalId { get; set; }
        public string TransactionRefNo { get; set; }
    }
}
