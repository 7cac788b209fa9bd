using Common.Constants;
using Common.Message.CubeMessages.PayLink;
using Common.Message.IntegrationMessages.BraroniaTokenization;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// Changes a card that the tokenization service keeps for a customer of the merchant: its name, expiry, whether it is the
    /// default card, or deletes it
    /// </summary>
    public class UpdateTokenService : TokenizationOperationBase<UpdateTokenReq, UpdateTokenRes>
    {
        protected override void CheckRequiredFields(UpdateTokenReq requestParameter)
        {
            if (string.IsNullOrWhiteSpace(requestParameter.TokenCard))
                errors.Add(nameof(requestParameter.TokenCard));
        }

        protected override void ExecuteInternal(UpdateTokenReq requestParameter, UpdateTokenRes responseParameter)
        {
            var answer = SendToTokenization(new CustomerTokenReq
            {
                CustomerId = requestParameter.TokenCustomerId, Token = requestParameter.TokenCard, CardAliasName = requestParameter.CardAliasName,
                ExpDate = requestParameter.DateExpiration, IsDefault = requestParameter.IsDefault, IsDeleted = requestParameter.IsDeleted
            }, BraroniaTokenizationCommunicatorControllers.CardTokenization, BraroniaTokenizationCommunicatorActions.UpdateCardToken);
            responseParameter.Card = CardOf(answer.Card);
            responseParameter.Success = true;
        }
    }
}
