namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// What a QR code holds: its merchant, the amount where it is dynamic, its currency, labels and accounts
    /// </summary>
    public class ISOQRParseRes : PayLinkResponseBase
    {
        public bool IsStatic { get; set; }
        public string MerchantId { get; set; }
        public string MName { get; set; }
        public string MerchantCity { get; set; }
        public string MerchantCategoryCode { get; set; }
        public string Currency { get; set; }
        public string Amount { get; set; }
        public string BillNumber { get; set; }
        public string ReferenceLabel { get; set; }
        public string TerminalLabel { get; set; }
        public string TahweelMerchantId { get; set; }
        public string mVisaAccount { get; set; }
    }
}
