namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Asks for the merchant's static QR code (its code tag: no amount)
    /// </summary>
    public class GetStaticQRReq : PayLinkRequestBase
    {
    }
}
