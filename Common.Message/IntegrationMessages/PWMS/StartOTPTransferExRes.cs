namespace Common.Message.IntegrationMessages.PWMS
{
    /// <summary>
    /// The wallet transaction that waits for the customer's OTP
    /// </summary>
    public class StartOTPTransferExRes
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public long TxnId { get; set; }
    }
}
