using Common.Message.CubeMessages;

namespace Common.Message.CubeMessages.PWMS
{
    /// <summary>
    /// A transfer from a customer's wallet (its mobile) to the merchant's, of an amount (in the currency's smallest unit),
    /// that the customer confirms with the OTP that the wallet system sends
    /// </summary>
    public class StartOTPTransferReq : CubeTerminalRequestBase
    {
        public string CustomerMobile { get; set; }
        public long AmountTrxn { get; set; }
    }
}
