/*
 * Lists balance method kinds: Withdrawal is 0 and WithdrawalWaiting is 1.
 */
namespace Common.Constants
{
    public enum BalanceMethodType
    {
        Withdrawal,
        WithdrawalWaiting,
    }
}
