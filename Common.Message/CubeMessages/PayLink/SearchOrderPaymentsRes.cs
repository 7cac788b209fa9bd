using System.Collections.Generic;
using Common.Message.IntegrationMessages.Invoice;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The order's payments as the invoice cloud keeps them
    /// </summary>
    public class SearchOrderPaymentsRes : PayLinkResponseBase
    {
        public List<OrderPaymentSearchExRow> Payments { get; set; }
    }
}
