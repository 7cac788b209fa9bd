namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Whether the receipt went
    /// </summary>
    public class SendReceiptToEmailRes : PayLinkResponseBase
    {
    }
}
