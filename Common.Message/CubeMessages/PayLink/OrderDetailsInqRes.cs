using Common.Message.YallaBillMessages.InvoiceCloudMessages;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// An order as the pay-link page shows it: YallaBill's FetchOrderDetails answer
    /// </summary>
    public class OrderDetailsInqRes : FetchOrderDetailsResponse
    {
    }
}
