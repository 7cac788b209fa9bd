namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The quick code (the QR order the payload's reference names) and its QR code
    /// </summary>
    public class GenerateQuickCodeRes : PayLinkResponseBase
    {
        public string QuickCode { get; set; }
        public string ISOQR { get; set; }
    }
}
