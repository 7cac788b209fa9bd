/*
 * Transaction report status with one member, Fail, whose value is 0.
 */
namespace Common.Constants
{
    public enum TransactionReportStatus
    {
        Fail,
    }
}
