namespace Common.Constants
{
    /// <summary>
    /// Two account kinds: DEFAULTACCOUNT is 0 and the default, BankAccount is 1.
    /// </summary>
    public enum SettlementAccountTypeEnum
    {
        DEFAULTACCOUNT,
        BankAccount,
    }
}
