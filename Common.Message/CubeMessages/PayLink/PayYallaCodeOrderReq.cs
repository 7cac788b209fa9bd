namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Tells that an approved sale of the merchant's terminal (SystemReference) paid the order of the Yalla code
    /// </summary>
    public class PayYallaCodeOrderReq : PayLinkRequestBase
    {
        public string YallaCode { get; set; }
        public long SystemReference { get; set; }
    }
}
