/*
 * Lists response codes; the single member, Approved, has value 0.
 */
namespace Common.Constants
{
    public enum EnumPWMSResponseCodes
    {
        Approved,
    }
}
