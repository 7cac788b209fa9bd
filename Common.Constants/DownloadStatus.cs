/*
 * Lists download states; the single member, Finished, has value 0.
 */
namespace Common.Constants
{
    public enum DownloadStatus
    {
        Finished,
    }
}
