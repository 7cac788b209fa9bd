namespace Common.Constants
{
    /// <summary>
    /// Report file choice with implicit values Both 0, Merchant 1, Transaction 2.
    /// </summary>
    public enum ReportFileType
    {
        Both,
        Merchant,
        Transaction,
    }
}
