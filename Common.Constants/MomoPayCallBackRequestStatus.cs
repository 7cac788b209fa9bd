namespace Common.Constants
{
    public enum MomoPayCallBackRequestStatus
    {
        Pending,
    }
}
