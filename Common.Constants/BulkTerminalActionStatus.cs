namespace Common.Constants
{
    /// <summary>
    /// The state of the action on an uploaded bulk terminal file: ValidateBulkTerminal writes 1 (to validate), 3 (all valid), 8 (some valid),
    /// 2 (none valid) and 7 (failed) literally; the numbers of a save are those its file gets (SaveBulkTerminal pairs them)
    /// </summary>
    public enum BulkTerminalActionStatus
    {
        SavingFailed = 4,
        Saving = 5,
        Saved = 6,
        Failed = 7,
    }
}
