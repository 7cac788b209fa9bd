/*
 * Transaction source starting at 1, so default(TxnSource), which is 0, has no name.
 */
namespace Common.Constants
{
    public enum TxnSource
    {
        BraroNia = 1,
    }
}
