namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Asks for a quick code: a dynamic QR code of the amount (in the currency's major unit) to the merchant's accounts
    /// </summary>
    public class GenerateQuickCodeReq : PayLinkRequestBase
    {
        public decimal Amount { get; set; }
        public string MerchantReference { get; set; }
    }
}
