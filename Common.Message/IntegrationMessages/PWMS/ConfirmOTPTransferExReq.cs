namespace Common.Message.IntegrationMessages.PWMS
{
    /// <summary>
    /// The customer's OTP of a wallet transaction that StartOTPTransfer began
    /// </summary>
    public class ConfirmOTPTransferExReq
    {
        public long TxnId { get; set; }
        public string OTP { get; set; }
        public int ChannelId { get; set; }
        public string SecureHash { get; set; }
    }
}
