using Common.Message.CubeMessages.PayLink;
using Framework.Core;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// What a payer is shown of the request merchant (the pay-link page): its names, logo, category and the ways it is paid (its channel)
    /// </summary>
    public class MerchantDetails : MerchantAppOperationBase<MerchantDetailsReq, MerchantDetailsRes>
    {
        protected override void ExecuteInternal(MerchantDetailsReq requestParameter, MerchantDetailsRes responseParameter)
        {
            responseParameter.MerchantName = requestMerchant.MerchantName;
            responseParameter.MerchantNameAr = requestMerchant.MerchantNameAr;
            responseParameter.Logo = requestMerchant.Logo;
            responseParameter.CategoryCodeId = requestMerchant.CategoryCodeId;
            responseParameter.IsCard = merchantChannel.IsAllowCard;
            responseParameter.IsDigitalQR = merchantChannel.IsDigitalQR;
            responseParameter.IsMoMoPay = requestMerchant.IsMoMoPay && requestMerchant.MomoPayAccountId.HasValue;
            responseParameter.IsInvoiceCloud = merchantChannel.IsInvoiceCloud;
            responseParameter.Success = true;
        }
    }
}
