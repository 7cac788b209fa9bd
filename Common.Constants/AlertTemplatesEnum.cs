/*
 * Lists alert template names; the only member, FBTransNotification, has value 0.
 */
namespace Common.Constants
{
    public enum AlertTemplatesEnum
    {
        FBTransNotification,
    }
}
