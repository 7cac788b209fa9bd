using Common.Message.CubeMessages;

namespace Common.Message.CubeMessages.InvoiceCloudMessages
{
    /// <summary>
    /// Asks for the terminal's last pay-link order
    /// </summary>
    public class GetLastOrderReq : CubeTerminalRequestBase
    {
    }
}
