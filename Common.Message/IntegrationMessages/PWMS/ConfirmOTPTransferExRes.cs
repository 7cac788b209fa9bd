namespace Common.Message.IntegrationMessages.PWMS
{
    /// <summary>
    /// The wallet system's reference of the transfer done
    /// </summary>
    public class ConfirmOTPTransferExRes
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public string ExternalTxnId { get; set; }
    }
}
