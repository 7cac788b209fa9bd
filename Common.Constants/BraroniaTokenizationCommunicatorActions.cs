/*
 * Lists tokenization communicator actions, numbered 0 (CreateMerchant) through 5
 * (UpdateCardToken).
 */
namespace Common.Constants
{
    public enum BraroniaTokenizationCommunicatorActions
    {
        CreateMerchant,
        CreateCardToken,
        RegisterCustomerWithCardToken,
        GetSessionForCustomer,
        GetAllCardsForCustomer,
        UpdateCardToken,
    }
}
