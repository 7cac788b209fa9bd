/*
 * Invoice fetch answer: three reference strings, Reference1 to Reference3, plus a Success flag and
 * a message.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.Invoice
{
    public class FetchInvoiceExRes
    {
        public string Message { get; set; }
        public string Reference1 { get; set; }
        public string Reference2 { get; set; }
        public string Reference3 { get; set; }
        public bool Success { get; set; }
    }
}
