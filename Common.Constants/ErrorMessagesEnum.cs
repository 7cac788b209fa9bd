namespace Common.Constants
{
    public enum ErrorMessagesEnum
    {
        Err_SystemIsInMaintenanceMode,
        Err_SystemIsInSettlementMode,
        BalanceManagementError,
    }
}
