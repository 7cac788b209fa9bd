namespace Common.Constants
{
    /// <summary>
    /// The state of a row of an uploaded bulk terminal file; ValidateBulkTerminal writes the numbers 1 and 2 literally
    /// </summary>
    public enum BulkTerminalDetailsRecordStatus
    {
        NotValid = 1,
        Validated = 2,
        ProcessingSave = 3,
        Saved = 4,
        SavedFailed = 5,
    }
}
