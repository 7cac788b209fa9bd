/*
 * Gives the tokenization operations one path to the tokenization service. SendToTokenization
 * checks the customer id, finds the merchant's tokenization account, sends the request under that
 * account's API key, and turns a missing or failed answer into an exception, so callers only read
 * a successful answer. CardOf copies a service card into the pay-link response shape.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using Common.Message.IntegrationMessages.BraroniaTokenization;
using Framework.Core;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// A pay-link operation on the cards that the tokenization service keeps for a customer of the request's merchant (a tokenized
    /// merchant: its tokenization account's API key, under which the service keeps its customers)
    /// </summary>
    public abstract class TokenizationOperationBase<T, R> : PayLinkOperationBase<T, R>
        where T : PayLinkRequestBase, new()
        where R : PayLinkResponseBase, new()
    {
        protected CustomerTokenRes SendToTokenization(CustomerTokenReq request, BraroniaTokenizationCommunicatorControllers controller, BraroniaTokenizationCommunicatorActions action)
        {
            // This runs before any database lookup, and a blank customer id is reported as a
            // missing required field rather than as a business error.
            if (string.IsNullOrWhiteSpace(request.CustomerId))
            {
                throw new SOLRANEXSystemException(string.Format(MwServerConstants.RequestFieldsRequiredError, "TokenCustomerId"));
            }
            // The merchant needs both the IsTokenized flag and an account id; if either is
            // missing, or no account is stored under the id, the result is TokenizationNotEnabled.
            var account = requestMerchant.IsTokenized && requestMerchant.TokenizationAccountId.HasValue
                ? TokenizationAccountDBHelper.GetTokenizationAccount(requestMerchant.TokenizationAccountId.Value) : null;
            if (account == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.TokenizationNotEnabled);
            }
            var answer = BraroniaTokenizationCommunicator.Instance.SendRequest<CustomerTokenRes>(request, controller, action, RequestLanguage, account.ApiKey);
            if (answer == null)
            {
                throw new SOLRANEXSystemException(MwServerConstants.ServerConnectionError);
            }
            // The service's own message becomes the business error text.
            if (!answer.Success)
            {
                throw new SOLRANEXBusinessException(answer.Message);
            }
            return answer;
        }

        protected static CustomerCardToken CardOf(CustomerTokenRes.CustomerCard card)
        {
            // A null card maps to null instead of throwing, and every other field is copied one to
            // one.
            return card == null ? null : new CustomerCardToken
            {
                Token = card.Token, MaskedCardNumber = card.MaskedCardNumber, ExpDate = card.ExpDate, CardHolderName = card.CardHolderName,
                CardAliasName = card.CardAliasName, IsDefault = card.IsDefault
            };
        }
    }
}
