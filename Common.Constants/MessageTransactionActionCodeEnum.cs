/*
 * Declares one transaction action code, Approved, valued 0 by default.
 */
namespace Common.Constants
{
    public enum MessageTransactionActionCodeEnum
    {
        Approved,
    }
}
