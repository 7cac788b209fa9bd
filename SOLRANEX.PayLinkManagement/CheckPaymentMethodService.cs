using System.Linq;
using Common.Constants;
using Common.Message.CubeMessages.PayLink;
using Framework.Core;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// How the request merchant's customers may pay, from its channels and its bank's configuration: by card (its card host, or
    /// its bank's e-commerce hosts), by wallet QR (digital QR of a Tahweel or mVisa merchant), MoMo Pay, Benefit, Apple Pay (its
    /// Apple Pay account) and Samsung Pay (a card merchant, where a Samsung Pay host is configured)
    /// </summary>
    public class CheckPaymentMethodService : PayLinkCardOperationBase<CheckPaymentMethodReq, CheckPaymentMethodRes>
    {
        protected override void ExecuteInternal(CheckPaymentMethodReq requestParameter, CheckPaymentMethodRes responseParameter)
        {
            var cardHost = MerchantCardHost();
            responseParameter.IsCard = merchantChannel.IsAllowCard && (cardHost != null || requestBankConfiguration.IsEcommerce);
            responseParameter.Enforce3DSecure = responseParameter.IsCard && merchantChannel.Enforce3DSecure;
            responseParameter.IsAuthCapture = IsAuthorization(cardHost);
            responseParameter.IsTokenized = responseParameter.IsCard && requestMerchant.IsTokenized && requestMerchant.TokenizationAccountId.HasValue;
            responseParameter.IsWallet = requestBankConfiguration.IsDigQR && ((requestBankConfiguration.DigQR_IsTahweel && merchantChannel.IsTahweel)
                || (requestBankConfiguration.DigQR_IsmVisa && merchantChannel.IsmVisa));
            responseParameter.IsMoMoPay = requestMerchant.IsMoMoPay && requestMerchant.MomoPayAccountId.HasValue;
            responseParameter.IsBenefit = requestBankConfiguration.IsBenefit && merchantChannel.IsBenefit;
            responseParameter.IsApplePay = requestBankConfiguration.IsApplePay && requestMerchant.ApplePayAccountId.HasValue;
            responseParameter.IsSamsungPay = responseParameter.IsCard && MWServer.Instance.HostsFactory.HostsList.Any(h => h.MessageFormat == MessageFormat.TXN_Samsung_API);
            responseParameter.Success = true;
        }
    }
}
