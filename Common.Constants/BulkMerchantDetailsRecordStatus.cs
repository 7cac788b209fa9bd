namespace Common.Constants
{
    /// <summary>
    /// A bulk upload row's status while it is sent (BulkR2PDetails.RecordStatus); Valid and Invalid are the validation's
    /// </summary>
    public enum BulkMerchantDetailsRecordStatus
    {
        Valid = BulkR2PDetailsRecordStatusEnum.Valid,
        Invalid = BulkR2PDetailsRecordStatusEnum.Invalid,
        Processing = 3,
        Sent = 4,
        SavingFailed = 5,
    }
}
