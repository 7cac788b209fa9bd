using Common.Message.CubeMessages;

namespace Common.Message.CubeMessages.InvoiceCloudMessages
{
    /// <summary>
    /// A pay-link order of the terminal's merchant to cancel, or (ChangePaymentOrderStatus) to give a status (the invoice
    /// cloud's OrderStatusId)
    /// </summary>
    public class CancelPaymentOrderReq : CubeTerminalRequestBase
    {
        public long OrderId { get; set; }
        public string OrderKey { get; set; }
        public int Status { get; set; }
    }
}
