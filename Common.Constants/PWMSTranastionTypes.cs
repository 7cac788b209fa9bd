/*
 * Declares PWMSTranastionTypes with no members; its default value is 0.
 */
namespace Common.Constants
{
    public enum PWMSTranastionTypes
    {
    }
}
