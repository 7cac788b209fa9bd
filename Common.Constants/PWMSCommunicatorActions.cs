namespace Common.Constants
{
    /// <summary>
    /// The PWMS wallet system's actions; each is the last part of the address a request goes to
    /// </summary>
    public enum PWMSCommunicatorActions
    {
        AccountInquiry,
        ConfirmOTPTransfer,
        ConfirmRefundTransfer,
        DeleteMerchant,
        Deposit_EX,
        FetchSettlementLogs,
        ForceAdvice,
        GetCommunicationLogs,
        GetExceptionLogs,
        GetTxnStatus,
        PWMS_registerMerchant,
        RegisterMerchant,
        SendRequestToPay,
        StartMerchantTransfer,
        StartOTPTransfer,
        UnRegisterMerchant,
        UnRegisterMobile,
        UpdateMerchant
    }
}
