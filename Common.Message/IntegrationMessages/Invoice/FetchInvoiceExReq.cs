/*
 * Invoice fetch request: biller, service, invoice number, merchant and terminal identify the
 * invoice, and Amount is a decimal. Fields and Services carry lists of extra data, and
 * ApplyBusinessRoles and IsLocalInvoice are flags that default to false.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.Invoice
{
    public class FetchInvoiceExReq
    {
        public decimal Amount { get; set; }
        public bool ApplyBusinessRoles { get; set; }
        public string BillerId { get; set; }
        public List<FieldExData> Fields { get; set; }
        public string InvoiceNumber { get; set; }
        public bool IsLocalInvoice { get; set; }
        public string MerchantId { get; set; }
        public string ServiceId { get; set; }
        public List<ServiceExData> Services { get; set; }
        public string TerminalId { get; set; }
    }
}
