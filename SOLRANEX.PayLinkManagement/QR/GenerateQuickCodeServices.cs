using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using MeezaDigitalIntegrationAdapter.QRParser;

namespace SOLRANEX.PayLinkManagement
{
    public class GenerateQuickCodeServices : GenerateQuickCodeServices<GenerateQuickCodeReq, GenerateQuickCodeRes>
    {
    }

    /// <summary>
    /// A quick code: the merchant's static QR code (GetStaticQR) made dynamic for the amount (above zero), whose reference
    /// label is a new QR order of the terminal (its id is the quick code, the order keeps the merchant's reference)
    /// </summary>
    public class GenerateQuickCodeServices<T, R> : PayLinkOperationBase<T, R>
        where T : GenerateQuickCodeReq, new()
        where R : GenerateQuickCodeRes, new()
    {
        protected override void ExecuteInternal(T requestParameter, R responseParameter)
        {
            if (requestParameter.Amount <= 0)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidAmount);
            }
            var code = PayLinkQR.StaticQR(requestMerchant, requestTerminal);
            var qrOrder = PayLinkQR.NewQROrder(requestMerchant, requestTerminal, requestParameter.MerchantReference);
            responseParameter.ISOQR = PayLinkQR.Dynamic(Parser.ComposeQrData(code.ISOQR), requestParameter.Amount, qrOrder);
            responseParameter.QuickCode = qrOrder.Id.ToString();
            responseParameter.Success = true;
        }
    }
}
