/*
 * Enumerates five action codes, numbered 0 to 4 in declaration order.
 */
namespace Common.Constants
{
    public enum MWActionCode
    {
        GetTransactionBatchDetailsAndTryAgain,
        SettlementError,
        Timeout,
        TryAgainWithOtherPaymentMethod,
        TryWithDifferentAmountOrCancel,
    }
}
