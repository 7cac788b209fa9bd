namespace Common.Constants
{
    /// <summary>
    /// A bulk file's status after the validation's (BulkMerchantStatusEnum), in the same column: a validated (2) or partly
    /// validated (3) file can be saved, a save under way (9) can be stopped
    /// </summary>
    public enum BulkMerchantMasterStatus
    {
        CompletedWithErrors = 5,
        ExcelFileCreated = 2,
        ExcelFileUploaded = 3,
        ExecutionError = 7,
        Faild = 6,
        Finished = 4,
        InProgress = 9,
        SaveFailed = 8,
        StartSave = 9,
        StopExecuting = 10,
        SuspendedByAdmin = 11,
        Failed,
        PartiallySaved,
        ReSave,
        Saved,
        Saving,
        Stopped,
        Validated = 2, // a validated file: the bulk R2P validation writes it as BulkR2PMasterStatusEnum.Valid
        Deleting = 19,
        Error,
        FinishedError,
        FinishedSuccessfully,
        UploadedCompleted,
    }
}
