/*
 * Lists cube result types; the single member, Exception, is fixed at 1.
 */
namespace Common.Constants
{
    public enum CubeResultType
    {
        Exception = 1,
    }
}
