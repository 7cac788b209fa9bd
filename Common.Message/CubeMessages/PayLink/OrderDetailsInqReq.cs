using Common.Message.YallaBillMessages.InvoiceCloudMessages;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The pay-link page's question for an order (its Id, or its Yalla code) of the merchant's terminal: YallaBill's
    /// FetchOrderDetails request, which the page asks without a session
    /// </summary>
    public class OrderDetailsInqReq : FetchOrderDetailsRequest
    {
        public string YallaCode { get; set; }
    }
}
