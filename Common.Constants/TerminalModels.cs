/*
 * Declares no members, so its default 0 and any other value come only from casts.
 */
namespace Common.Constants
{
    public enum TerminalModels
    {
    }
}
