using Common.Message.CubeMessages.PayLink;
using Framework.Core;

namespace SOLRANEX.PayLinkManagement
{
    public class GetStaticQRService : GetStaticQRService<GetStaticQRReq, GetStaticQRRes>
    {
    }

    /// <summary>
    /// The merchant's static QR code (no amount): its code tag as the merchant's GetBraroNiaCode composes it (the merchant
    /// must have a wallet or mVisa account), with the accounts it pays
    /// </summary>
    public class GetStaticQRService<T, R> : PayLinkOperationBase<T, R>
        where T : GetStaticQRReq, new()
        where R : GetStaticQRRes, new()
    {
        protected override void ExecuteInternal(T requestParameter, R responseParameter)
        {
            var code = PayLinkQR.StaticQR(requestMerchant, requestTerminal);
            responseParameter.ISOQR = code.ISOQR;
            responseParameter.MName = code.MerchantName;
            responseParameter.TahweelMerchantId = code.TahweelMerchantId;
            responseParameter.mVisaMerchantId = code.mVisaMerchantId;
            responseParameter.Success = true;
        }
    }
}
