/*
 * Declares one transaction medium, Card, with default value 0.
 */
namespace Common.Constants
{
    public enum Pay91TransactionMediumLookup
    {
        Card,
    }
}
