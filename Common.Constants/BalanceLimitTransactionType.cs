/*
 * Lists transaction kinds for balance limits, numbered 0 (OriginalCredit) to 4 (Verification).
 */
namespace Common.Constants
{
    public enum BalanceLimitTransactionType
    {
        OriginalCredit,
        Payout,
        PreAuthorization,
        Purchase,
        Verification,
    }
}
