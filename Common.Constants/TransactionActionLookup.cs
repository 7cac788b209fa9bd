namespace Common.Constants
{
    public enum TransactionActionLookup
    {
        Credit,
        Debit,
    }
}
