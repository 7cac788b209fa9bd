namespace Common.Constants
{
    /// <summary>
    /// Fee and Tips alias FEES 1 and TIP 2, so parsing either name gives the same value.
    /// </summary>
    public enum TransactionFeeType
    {
        FEES = 1,
        TIP = 2,
        Fee = FEES,
        Tips = TIP,
    }
}
