/*
 * Transaction type ids with fixed values, among them Sale 1 and Refund 2.
 */
namespace Common.Constants
{
    public enum TransactionTypeId
    {
        Sale = 1,
        Refund = 2,
        PreAuthorization = 23, // TransactionTypeLookup.Authorize
    }
}
