/*
 * Lists the masked cards that the tokenization service keeps for one customer: SendToTokenization
 * checks the merchant and the answer, and each returned card is mapped with CardOf.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Constants;
using Common.Message.CubeMessages.PayLink;
using Common.Message.IntegrationMessages.BraroniaTokenization;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// The cards that the tokenization service keeps for a customer of the merchant (masked)
    /// </summary>
    public class TokenizationGetAllCardsForCustomerService : TokenizationOperationBase<GetAllCardsForCustomerReq, GetAllCardsForCustomerRes>
    {
        protected override void ExecuteInternal(GetAllCardsForCustomerReq requestParameter, GetAllCardsForCustomerRes responseParameter)
        {
            var answer = SendToTokenization(new CustomerTokenReq { CustomerId = requestParameter.TokenCustomerId },
                BraroniaTokenizationCommunicatorControllers.CustomerTokenization, BraroniaTokenizationCommunicatorActions.GetAllCardsForCustomer);
            // A missing card list becomes an empty list, so the response never carries a null
            // list; a null entry stays null through CardOf.
            responseParameter.Cards = (answer.Cards ?? new List<CustomerTokenRes.CustomerCard>()).Select(CardOf).ToList();
            responseParameter.Success = true;
        }
    }
}
