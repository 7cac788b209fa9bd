namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Asks for the status of a pay-link order of the merchant's terminal
    /// </summary>
    public class GetOrderStatusReq : PayLinkRequestBase
    {
        public long OrderId { get; set; }
    }
}
