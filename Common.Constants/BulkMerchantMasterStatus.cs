namespace Common.Constants
{
    public enum BulkMerchantMasterStatus
    {
        CompletedWithErrors = 5,
        ExcelFileCreated = 2,
        ExcelFileUploaded = 1,
        ExecutionError = 7,
        Faild = 6,
        Finished = 4,
        InProgress = 3,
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
        Validated,
        Deleting,
        Error,
        FinishedError,
        FinishedSuccessfully,
        UploadedCompleted,
    }
}
