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
        // the support tickets' request types and severities (MerchantRequestsDBHelper names them), which the merchant app's ticket lookups read
        SupportTicketRequestType,
        SupportTicketSeverityType,
    }
}
