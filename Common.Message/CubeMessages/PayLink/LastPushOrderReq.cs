namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Asks for the newest order pushed to the merchant's terminal that waits for its payment
    /// </summary>
    public class LastPushOrderReq : PayLinkRequestBase
    {
    }
}
