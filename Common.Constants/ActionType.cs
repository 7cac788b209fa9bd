namespace Common.Constants
{
    public enum ActionType
    {
        /// <summary>
        /// An aggregator's new merchant's operation in the approval pipeline (its OperationType): the transform SaveMerchant's
        /// </summary>
        Create = (int)PipelineOperations.None,
        CreateAggregatorMerchant = 1,
        CaptureOrRefund = 2,
    }
}
