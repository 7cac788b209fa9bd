namespace Common.Constants
{
    /// <summary>
    /// An approval pipeline row's operation: a merchant's is the transform SaveMerchant's (PipelineOperations.None)
    /// </summary>
    public enum OperationTypeEnum
    {
        MERCHANT = (int)PipelineOperations.None,
    }
}
