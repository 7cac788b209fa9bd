namespace Common.Constants
{
    /// <summary>
    /// Transaction code kinds by order, from PayTransactionNotification 0 through Sale 4.
    /// </summary>
    public enum TransactionCode
    {
        PayTransactionNotification,
        Authorization,
        Purchase,
        Redemption,
        Sale,
    }
}
