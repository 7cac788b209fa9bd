namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Asks for the Yalla code of a pay-link order of the merchant's terminal: the short code its payer pays it by
    /// </summary>
    public class OrderYallaCodeRequest : PayLinkRequestBase
    {
        public long OrderId { get; set; }
    }
}
