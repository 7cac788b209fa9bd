namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The receipt's link
    /// </summary>
    public class GetReceiptLinkRes : PayLinkResponseBase
    {
        public string ReceiptLink { get; set; }
    }
}
