namespace Common.Constants
{
    public enum MomoPayCallBackRequestType
    {
        R2P,
    }
}
