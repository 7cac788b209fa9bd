namespace Common.Constants
{
    /// <summary>
    /// Settlement account kinds numbered by order, from IBAN 0 to SVA 4.
    /// </summary>
    public enum SettlementAccountType
    {
        IBAN,
        AEAccount,
        International,
        LocalAccount,
        SVA,
    }
}
