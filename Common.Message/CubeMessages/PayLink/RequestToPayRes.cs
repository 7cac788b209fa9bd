namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The request to pay sent: the QR code of its payment and its wallet transaction (MoMo Pay's reference for a MoMo Pay merchant)
    /// </summary>
    public class RequestToPayRes : PayLinkResponseBase
    {
        public string ISOQR { get; set; }
        public long TxnId { get; set; }
        public string MerchantReference { get; set; }
        public string MoMoPayR2PRef { get; set; }
    }
}
