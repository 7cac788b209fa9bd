/*
 * Lists transaction sources; the single member, MWS, has value 0.
 */
namespace Common.Constants
{
    public enum BraroNiaTransactionSource
    {
        MWS,
    }
}
