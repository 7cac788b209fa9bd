namespace Common.Constants
{
    public enum SystemUserType
    {
        Approval,
        Bank,
        BankGroup,
        BINStatistics,
        GAC,
        Maker,
        Telium,
        UPGUser,
        VASBanks,
    }
}
