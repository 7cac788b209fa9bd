namespace Common.Constants
{
    /// <summary>
    /// The invoice cloud's order status ids (OrderStatusId): 1 not paid, 2 paid, 3 cancelled as the cloud answers them;
    /// the ids of an order not yet processed and of one partly paid are this project's choice
    /// </summary>
    public enum ExternalOrderOrderStatus
    {
        Unpaid = 1,
        Paid = 2,
        Cancelled = 3,
        Unprocessed = 4,
        PartialPaid = 5,
    }
}
