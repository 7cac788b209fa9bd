/*
 * Declares a single merchant notification method, Email, valued 0.
 */
namespace Common.Constants
{
    public enum MerchantNotificationMethod
    {
        Email,
    }
}
