/*
 * Order number states; Available, valued 0, is the only one.
 */
namespace Framework.Core.mVisa
{
    public enum OrderNumberStatus
    {
        Available,
    }
}
