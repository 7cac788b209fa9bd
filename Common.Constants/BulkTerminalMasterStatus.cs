namespace Common.Constants
{
    /// <summary>
    /// The state of an uploaded bulk terminal file; ValidateBulkTerminal writes the numbers 2, 3, 7, 8 and 11 literally
    /// </summary>
    public enum BulkTerminalMasterStatus
    {
        /// <summary>
        /// Every row is valid
        /// </summary>
        Validated = 2,
        /// <summary>
        /// No row is valid
        /// </summary>
        NotValid = 3,
        Saving = 4,
        SavedSuccessfully = 5,
        SavingFailed = 6,
        /// <summary>
        /// A row could not be validated or saved
        /// </summary>
        Failed = 7,
        /// <summary>
        /// Some rows are valid
        /// </summary>
        Checked = 8,
        STOPPED = 9,
        Cancelled = 10,
        /// <summary>
        /// Uploaded and waiting for its validation, or being saved: the one state its saving can be stopped in
        /// </summary>
        INPROCESS = 11,
        StartThreads = INPROCESS,
    }
}
