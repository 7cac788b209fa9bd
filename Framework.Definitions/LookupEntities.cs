namespace Framework.Definitions
{
    public enum LookupEntities
    {
        BenefitType,
        UserGroup,
        GetMasterAdminTerminalProblems,
        GetMerchantBranchTerminalProblems,
        GetSystemUserTerminalProblems,
        GetTerminalComboByUserId,
        GetTerminalProblems,
        SystemUserType,
        UserRole,
        Aggregator,
        MerchantSVA,
    }
}
