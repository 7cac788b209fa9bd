namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Asks for the link of the customer receipt of a stored payment of the merchant (SystemReference)
    /// </summary>
    public class GetReceiptLinkReq : PayLinkRequestBase
    {
        public long SystemReference { get; set; }
    }
}
