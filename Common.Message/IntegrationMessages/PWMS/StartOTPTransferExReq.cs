namespace Common.Message.IntegrationMessages.PWMS
{
    /// <summary>
    /// A transfer that the wallet system starts from a customer's wallet (its mobile) to the merchant's wallet (MID, from
    /// the terminal TID), of an amount in pounds; it sends the customer an OTP
    /// </summary>
    public class StartOTPTransferExReq
    {
        public string MID { get; set; }
        public string TID { get; set; }
        public string CustomerMobile { get; set; }
        public decimal Amount { get; set; }
        public int ChannelId { get; set; }
        public string SecureHash { get; set; }
    }
}
