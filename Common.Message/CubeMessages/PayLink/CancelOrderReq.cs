namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Asks to cancel a pay-link order of the merchant's terminal
    /// </summary>
    public class CancelOrderReq : PayLinkRequestBase
    {
        public long OrderId { get; set; }
    }
}
