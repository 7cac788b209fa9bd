namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Asks whether a payment was made: by the transaction's id (TxnId, or SystemReference), by the merchant's
    /// reference of its QR order, or by the reference of a MoMo Pay request to pay
    /// </summary>
    public class CheckTxnStatusReq : PayLinkRequestBase
    {
        public long TxnId { get; set; }
        public long SystemReference { get; set; }
        public string MerchantReference { get; set; }
        public string MoMoPayR2PRef { get; set; }
    }
}
