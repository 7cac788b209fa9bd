namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Asks to mail the customer receipt of an approved payment of the merchant (SystemReference) to the address
    /// </summary>
    public class SendReceiptToEmailReq : PayLinkRequestBase
    {
        public long SystemReference { get; set; }
        public string Email { get; set; }
    }
}
