namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Asks whether the merchant's terminal has orders not paid yet
    /// </summary>
    public class CheckOpenOrdersReq : PayLinkRequestBase
    {
    }
}
