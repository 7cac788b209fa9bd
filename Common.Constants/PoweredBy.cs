/*
 * Declares two powered-by values, numbered 0 and 1 in declaration order.
 */
namespace Common.Constants
{
    public enum PoweredBy
    {
        BraroNia,
        ZALVOZO,
    }
}
