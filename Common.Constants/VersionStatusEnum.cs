/*
 * Version status with one member, CURRENT, valued 0.
 */
namespace Common.Constants
{
    public enum VersionStatusEnum
    {
        CURRENT,
    }
}
