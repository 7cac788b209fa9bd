/*
 * Lists tokenization communicator controllers: Tokenization is 0, CardTokenization is 1 and
 * CustomerTokenization is 2.
 */
namespace Common.Constants
{
    public enum BraroniaTokenizationCommunicatorControllers
    {
        Tokenization,
        CardTokenization,
        CustomerTokenization,
    }
}
