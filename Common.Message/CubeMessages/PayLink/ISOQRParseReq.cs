namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Asks to read a QR code (EMVCo merchant-presented payload)
    /// </summary>
    public class ISOQRParseReq : PayLinkRequestBase
    {
        public string ISOQR { get; set; }
    }
}
