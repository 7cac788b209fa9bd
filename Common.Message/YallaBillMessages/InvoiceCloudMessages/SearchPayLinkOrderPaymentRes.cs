/*
 * Returns OrderPaymentSearchExRow rows, a type from the Invoice integration messages namespace,
 * with a separate TotalCount that need not equal the list's length.
 */
using System.Collections.Generic;
using Common.Message.IntegrationMessages.Invoice;
using Framework.Definitions.YallaBill;

namespace Common.Message.YallaBillMessages.InvoiceCloudMessages
{
    public class SearchPayLinkOrderPaymentRes : YallaBillResponseBase
    {
        public List<OrderPaymentSearchExRow> PaymentOrderTransactionSearchList { get; set; }
        public int TotalCount { get; set; }
    }
}
