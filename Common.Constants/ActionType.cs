namespace Common.Constants
{
    public enum ActionType
    {
        Create,
        CreateAggregatorMerchant,
        CaptureOrRefund,
    }
}
