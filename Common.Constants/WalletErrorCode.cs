/*
 * Wallet result codes: Succcess is 0 and BusinessException is 1.
 */
namespace Common.Constants
{
    public enum WalletErrorCode
    {
        Succcess = 0,
        BusinessException = 1,
    }
}
