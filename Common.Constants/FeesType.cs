/*
 * Lists fee types; the single member, Acquirer, has value 0.
 */
namespace Common.Constants
{
    public enum FeesType
    {
        Acquirer,
    }
}
