/*
 * Lists account types; the single member, BACC, has the default value 0.
 */
namespace Common.Constants
{
    public enum AccountType
    {
        BACC,
    }
}
