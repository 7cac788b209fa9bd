using Common.Message.CubeMessages;

namespace Common.Message.CubeMessages.InvoiceCloudMessages
{
    /// <summary>
    /// Tells the invoice cloud that a stored sale of the terminal (SystemReference) paid a pay-link order
    /// </summary>
    public class NotifyOrderPaymentReq : CubeTerminalRequestBase
    {
        public long OrderId { get; set; }
        public long SystemReference { get; set; }
    }
}
