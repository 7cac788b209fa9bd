using Common.Constants;
using Common.Message.CubeMessages.PayLink;
using Common.Message.IntegrationMessages.BraroniaTokenization;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// A session of a customer of the merchant at the tokenization service, in which the pay-link page shows the customer's kept cards
    /// </summary>
    public class TokenizationGetSessionForCustomerService : TokenizationOperationBase<GetSessionForCustomerReq, GetSessionForCustomerRes>
    {
        protected override void ExecuteInternal(GetSessionForCustomerReq requestParameter, GetSessionForCustomerRes responseParameter)
        {
            var answer = SendToTokenization(new CustomerTokenReq { CustomerId = requestParameter.TokenCustomerId },
                BraroniaTokenizationCommunicatorControllers.CustomerTokenization, BraroniaTokenizationCommunicatorActions.GetSessionForCustomer);
            responseParameter.SessionId = answer.SessionId;
            responseParameter.ExpiryDate = answer.ExpiryDate;
            responseParameter.Success = true;
        }
    }
}
