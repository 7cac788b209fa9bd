/*
 * Lists client id types: Android is 0 and iOS is 1.
 */
namespace Common.Constants
{
    public enum ClientIdTypes
    {
        Android,
        iOS,
    }
}
