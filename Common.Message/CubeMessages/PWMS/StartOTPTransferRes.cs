using Common.Message.CubeMessages;

namespace Common.Message.CubeMessages.PWMS
{
    /// <summary>
    /// The wallet transaction that waits for the customer's OTP
    /// </summary>
    public class StartOTPTransferRes : CubeTerminalResponseBase
    {
        public long TxnId { get; set; }
    }
}
