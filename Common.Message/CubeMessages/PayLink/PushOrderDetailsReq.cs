namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Asks for an order pushed to the merchant's terminal
    /// </summary>
    public class PushOrderDetailsReq : PayLinkRequestBase
    {
        public long PushOrderId { get; set; }
    }
}
