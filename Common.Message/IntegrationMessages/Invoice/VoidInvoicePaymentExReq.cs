/*
 * Asks to void an invoice payment. It carries much the same amount, currency, reference and method
 * fields as NotifyInvoiceExReq, but MerchantId is a long instead of a string. It also adds
 * NetworkReferenceNumber and the OnlyApplyBusinessRoles flag.
 */
using Common.Constants;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.Invoice
{
    public class VoidInvoicePaymentExReq
    {
        public decimal Amount { get; set; }
        public long BraroNiaRefNo { get; set; }
        public string Currency { get; set; }
        public string InvoiceNumber { get; set; }
        public long MerchantId { get; set; }
        public string NetworkReferenceNumber { get; set; }
        public bool OnlyApplyBusinessRoles { get; set; }
        public InvoicePaymentMethod PaymentMethod { get; set; }
        public string SystemTraceNum { get; set; }
        public string TerminalId { get; set; }
        public string TransactionRefNo { get; set; }
    }
}
