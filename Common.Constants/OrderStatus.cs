namespace Common.Constants
{
    /// <summary>
    /// An order's status code as the invoice cloud answers an order status inquiry (OrderStatusInqEx): the ids of
    /// ExternalOrderOrderStatus (1 not paid, 5 partly paid); an overpaid order's id is this project's choice
    /// </summary>
    public enum OrderStatus
    {
        Unpaid = ExternalOrderOrderStatus.Unpaid,
        PartialPayment = ExternalOrderOrderStatus.PartialPaid,
        Overpaid = 6,
    }
}
