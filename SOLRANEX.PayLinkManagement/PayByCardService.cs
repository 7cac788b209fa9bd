using System.Collections.Generic;
using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// A card payment of the pay-link page or an integrator (the PayLinkService's PayByCard and Authorize): sent to the
    /// merchant's card host, an authorization where the merchant authorizes and captures. A merchant that asks for 3-D Secure
    /// (Enforce3DSecure) takes its card payments through Compose3DSTransaction and Process3DSTransaction. The secure hash
    /// also covers the amount
    /// </summary>
    public class PayByCardService : PayLinkCardOperationBase<PayByCardReq, PayByCardRes>
    {
        protected override Dictionary<string, string> GetSecureHashData(PayByCardReq requestParameter)
        {
            return new Dictionary<string, string> { { MwServerConstants.AmountTrxn, requestParameter.AmountTrxn } };
        }

        protected override void CheckRequiredFields(PayByCardReq requestParameter)
        {
            if (string.IsNullOrWhiteSpace(requestParameter.AmountTrxn))
                errors.Add(MwServerConstants.AmountTrxn);
            if (string.IsNullOrWhiteSpace(requestParameter.PAN))
                errors.Add(MwServerConstants.PAN);
            if (string.IsNullOrWhiteSpace(requestParameter.DateExpiration))
                errors.Add(MwServerConstants.DateExpiration);
        }

        protected override void ExecuteInternal(PayByCardReq requestParameter, PayByCardRes responseParameter)
        {
            if (merchantChannel.Enforce3DSecure)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.ThreeDSecureRequired);
            }
            PayByCard(new CardPayment
            {
                AmountTrxn = requestParameter.AmountTrxn, CurrencyCodeTrxn = requestParameter.CurrencyCodeTrxn, PAN = requestParameter.PAN,
                DateExpiration = requestParameter.DateExpiration, CVV2 = requestParameter.CVV2, CardHolderName = requestParameter.CardHolderName,
                Email = requestParameter.Email, MobileNumber = requestParameter.MobileNumber, MerchantReference = requestParameter.MerchantReference,
                OrderId = requestParameter.OrderId, IsSaveCard = requestParameter.IsSaveCard, TokenCustomerId = requestParameter.TokenCustomerId,
                TokenCardAliasName = requestParameter.TokenCardAliasName
            }, responseParameter);
        }
    }
}
