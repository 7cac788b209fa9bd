/*
 * Lists file types numbered in order: DTF is 0, NS is 1 and SVA is 2.
 */
namespace Common.Constants
{
    public enum FileType
    {
        DTF,
        NS,
        SVA,
    }
}
