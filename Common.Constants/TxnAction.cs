/*
 * Transaction direction, numbered by order: Credit is 0 and Debit is 1.
 */
namespace Common.Constants
{
    public enum TxnAction
    {
        Credit,
        Debit,
    }
}
