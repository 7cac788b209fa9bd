namespace Common.Message.IntegrationMessages.Invoice
{
    /// <summary>
    /// The invoice cloud's answer about an order it changed (CancelPaymentOrder): the order as it now is
    /// </summary>
    public class GetLastOrderExRes
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public long OrderId { get; set; }
        public string OrderKey { get; set; }
        public int OrderStatusId { get; set; }
        public string OrderStatus { get; set; }
    }
}
