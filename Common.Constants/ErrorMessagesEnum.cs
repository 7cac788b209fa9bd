namespace Common.Constants
{
    public enum ErrorMessagesEnum
    {
        Err_SystemIsInMaintenanceMode,
        Err_SystemIsInSettlementMode,
        BalanceManagementError,
        CouldNotPerformTransaction,
        GeneralErrorMessage,
        HostNotAvailable,
        InternalProcessingError,
        InvalidRequest,
        InvalidTransactionAmount,
        PayerLimitReached,
        PayerNotFound,
    }
}
