/*
 * Transaction report states, numbered by order: ReportedFailed 0, Halt 1.
 */
namespace Common.Constants
{
    public enum TransactionReportState
    {
        ReportedFailed,
        Halt,
    }
}
