/*
 * Lists action result codes with fixed values: Failed is 1 and TRXFAIL is 2.
 */
namespace Common.Constants
{
    public enum ActionCode
    {
        Failed = 1,
        TRXFAIL = 2,
    }
}
