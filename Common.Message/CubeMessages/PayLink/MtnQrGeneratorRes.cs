namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The payment's QR code (EMVCo merchant-presented payload) and its QR order (TxnId, the reference the payload carries)
    /// </summary>
    public class MtnQrGeneratorRes : PayLinkResponseBase
    {
        public string ISOQR { get; set; }
        public long TxnId { get; set; }
        public string MerchantReference { get; set; }
    }
}
