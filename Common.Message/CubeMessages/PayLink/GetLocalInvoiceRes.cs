using Common.Message.YallaBillMessages.InvoiceCloudMessages;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The local invoice: the merchant's order whose merchant reference is the code
    /// </summary>
    public class GetLocalInvoiceRes : PayLinkResponseBase
    {
        public PaymentOrderSearchModel Invoice { get; set; }
    }
}
