/*
 * Holds an invoice-notification reply: Success, InvoiceNumber, ExtraInformation, and display data
 * both as one string and as an InvoiceDisplayData list.
 */
using Common.Message.CubeMessages;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.Invoice
{
    public class NotifyInvoiceExRes
    {
        public string DisplayData { get; set; }
        public List<InvoiceDisplayData> DisplayInfo { get; set; }
        public string ExtraInformation { get; set; }
        public string InvoiceNumber { get; set; }
        public bool Success { get; set; }
    }
}
