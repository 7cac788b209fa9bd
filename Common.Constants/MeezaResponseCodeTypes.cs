/*
 * Declares a single response code type, Success, fixed at 0.
 */
namespace Common.Constants
{
    public enum MeezaResponseCodeTypes
    {
        Success = 0,
    }
}
