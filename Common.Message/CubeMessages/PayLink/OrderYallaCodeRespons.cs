namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The order's Yalla code
    /// </summary>
    public class OrderYallaCodeRespons : PayLinkResponseBase
    {
        public long OrderId { get; set; }
        public string YallaCode { get; set; }
    }
}
