/*
 * Response listing the payments made against one pay-link order, as OrderPaymentSearchExRow rows
 * from the invoice integration messages.
 */
using Common.Message.CubeMessages;
using Common.Message.IntegrationMessages.Invoice;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.InvoiceCloudMessages
{
    /// <summary>
    /// The order's payments
    /// </summary>
    public class InvoicePaymentsSearchRes : CubeTerminalResponseBase
    {
        public List<OrderPaymentSearchExRow> Payments { get; set; }
    }
}
