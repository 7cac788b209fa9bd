/*
 * Numbers the PWMS initiation and fulfillment methods 1 and 2.
 */
namespace Common.Constants
{
    public enum MethodIdEnum
    {
        PWMSMethodInitiation = 1,
        PWMSMethodFulfillment = 2,
    }
}
