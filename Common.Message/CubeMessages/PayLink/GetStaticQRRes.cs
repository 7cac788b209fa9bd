namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The merchant's static QR code (EMVCo merchant-presented payload) and the accounts it pays
    /// </summary>
    public class GetStaticQRRes : PayLinkResponseBase
    {
        public string ISOQR { get; set; }
        public string MName { get; set; }
        public string TahweelMerchantId { get; set; }
        public string mVisaMerchantId { get; set; }
    }
}
