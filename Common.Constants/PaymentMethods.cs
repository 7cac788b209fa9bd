/*
 * All equals Card plus Digital in value (1 + 2 = 3).
 */
namespace Common.Constants
{
    public enum PaymentMethods
    {
        All = 3,
        Card = 1,
        Digital = 2,
    }
}
