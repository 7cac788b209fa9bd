using System.Collections.Generic;
using Common.Message.YallaBillMessages.InvoiceCloudMessages;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The terminal's orders not paid yet (the newest first) and how many there are
    /// </summary>
    public class CheckOpenOrdersRes : PayLinkResponseBase
    {
        public bool HasOpenOrders { get; set; }
        public int OpenOrdersCount { get; set; }
        public List<PaymentOrderSearchModel> Orders { get; set; }
    }
}
