namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Asks for the payments of a pay-link order of the merchant's terminal
    /// </summary>
    public class SearchOrderPaymentsReq : PayLinkRequestBase
    {
        public long OrderId { get; set; }
    }
}
