/*
 * Lists exported download states: Done is 0 and InProgress is 1.
 */
namespace Common.Constants
{
    public enum ExportedDownloadType
    {
        Done,
        InProgress,
    }
}
