using System.Collections.Generic;
using Common.Message.YallaBillMessages.InvoiceCloudMessages;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// One page of the terminal's orders and how many there are
    /// </summary>
    public class SearchOrdersRes : PayLinkResponseBase
    {
        public List<PaymentOrderSearchModel> Orders { get; set; }
        public int TotalCount { get; set; }
    }
}
