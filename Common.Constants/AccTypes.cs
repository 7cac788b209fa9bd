/*
 * Lists account type codes; the only member, BACC, has value 0.
 */
namespace Common.Constants
{
    public enum AccTypes
    {
        BACC,
    }
}
