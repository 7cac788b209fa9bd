/*
 * Lists transaction kinds numbered upward from 3: Withdrawal is 4, WithdrawCommission is 5 and
 * AccountFromAccount is 6.
 */
namespace Common.Constants
{
    public enum AMSTransactionType
    {
        ManualSettlement = 3,
        Withdrawal,
        WithdrawCommission,
        AccountFromAccount,
    }
}
