namespace Common.Constants
{
    public enum SettlementAccountType
    {
        IBAN,
    }
}
