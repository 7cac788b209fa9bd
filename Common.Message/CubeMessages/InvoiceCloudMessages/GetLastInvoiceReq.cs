using Common.Message.CubeMessages;

namespace Common.Message.CubeMessages.InvoiceCloudMessages
{
    /// <summary>
    /// Asks for the last invoice that the terminal paid
    /// </summary>
    public class GetLastInvoiceReq : CubeTerminalRequestBase
    {
    }
}
