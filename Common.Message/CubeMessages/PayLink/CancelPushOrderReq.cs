namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Asks to cancel an order pushed to the merchant's terminal that waits for its payment
    /// </summary>
    public class CancelPushOrderReq : PayLinkRequestBase
    {
        public long PushOrderId { get; set; }
    }
}
