/*
 * Message event kinds: Error is 0 and Test is 1.
 */
namespace Framework.Definitions
{
    public enum MessageEventTypes
    {
        Error,
        Test,
    }
}
