/*
 * Lists log event kinds with explicit values, from SystemEvent (1) to ErrorEvent (4).
 */
namespace Common.Constants
{
    public enum LogEventType
    {
        SystemEvent = 1,
        SecurityEvent = 2,
        Exception = 3,
        ErrorEvent = 4
    }
}
