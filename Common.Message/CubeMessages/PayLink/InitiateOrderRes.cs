namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The order that the invoice cloud made: its id and the address its payer opens
    /// </summary>
    public class InitiateOrderRes : PayLinkResponseBase
    {
        public long OrderId { get; set; }
        public string OrderUrl { get; set; }
        public int? MaxNumberOfPayment { get; set; }
    }
}
