using Common.Message.CubeMessages;

namespace Common.Message.CubeMessages.PWMS
{
    /// <summary>
    /// The customer's OTP of a wallet transfer that StartOTPTransfer began
    /// </summary>
    public class ConfirmOTPTransferReq : CubeTerminalRequestBase
    {
        public long TxnId { get; set; }
        public string OTP { get; set; }
    }
}
