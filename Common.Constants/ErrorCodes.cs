/*
 * Lists error codes; the single member, None, has value 0 and so is the default.
 */
namespace Common.Constants
{
    public enum ErrorCodes
    {
        None,
    }
}
