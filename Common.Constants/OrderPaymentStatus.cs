namespace Common.Constants
{
    /// <summary>
    /// A pay-link order's status at the invoice cloud (OrderStatusId)
    /// </summary>
    public enum OrderPaymentStatus
    {
        Open = 1,
        Paid = 2,
        TimedOut = 4,
        InProgress,
        New,
    }
}
