namespace Common.Constants
{
    /// <summary>
    /// A bulk merchant row's status while it is saved (BulkMerchantDetails.RecordStatus)
    /// </summary>
    public enum BulkMerchantDetailsStatus
    {
        UnderProcessing = 10,
        SaveSuccess = 11,
        SaveFailed = 12,
    }
}
