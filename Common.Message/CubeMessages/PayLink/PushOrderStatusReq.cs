namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Asks for the status of an order pushed to the merchant's terminal
    /// </summary>
    public class PushOrderStatusReq : PayLinkRequestBase
    {
        public long PushOrderId { get; set; }
    }
}
