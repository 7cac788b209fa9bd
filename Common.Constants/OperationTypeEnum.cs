namespace Common.Constants
{
    public enum OperationTypeEnum
    {
        MERCHANT,
    }
}
