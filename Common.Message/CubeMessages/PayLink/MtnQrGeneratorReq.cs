namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Asks for the QR code of a payment to a MoMo Pay merchant: its amount (in the currency's major unit) and the merchant's reference
    /// </summary>
    public class MtnQrGeneratorReq : PayLinkRequestBase
    {
        public decimal Amount { get; set; }
        public int? Currency { get; set; }
        public string MerchantReference { get; set; }
    }
}
