/*
 * Declares no members, so its values come only from casts or from default, which is 0.
 */
namespace Common.Constants
{
    public enum MDRExpRules
    {
    }
}
