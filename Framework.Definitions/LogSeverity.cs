/*
 * Log severities; fatal, valued 0, is the only one.
 */
namespace Framework.Definitions
{
    public enum LogSeverity
    {
        fatal,
    }
}
