/*
 * Declares one notification method, EMAIL, with default value 0.
 */
namespace Common.Constants
{
    public enum NotificationMethodEnum
    {
        EMAIL,
    }
}
