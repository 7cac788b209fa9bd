namespace Common.Constants
{
    public enum PipelineStatus
    {
        Submitted,
        Pending,
    }
}
