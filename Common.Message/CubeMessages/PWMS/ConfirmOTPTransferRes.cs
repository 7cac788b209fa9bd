using Common.Message.CubeMessages;

namespace Common.Message.CubeMessages.PWMS
{
    /// <summary>
    /// The wallet system's reference of the transfer done
    /// </summary>
    public class ConfirmOTPTransferRes : CubeTerminalResponseBase
    {
        public string ExternalTxnId { get; set; }
    }
}
