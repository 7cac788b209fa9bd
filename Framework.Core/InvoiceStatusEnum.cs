namespace Framework.Core
{
    /// <summary>
    /// An invoice cloud order's status (OrderStatusId), as CheckTxnStatusService compares it: the ids of ExternalOrderOrderStatus
    /// </summary>
    public enum InvoiceStatusEnum
    {
        Unpaid = Common.Constants.ExternalOrderOrderStatus.Unpaid,
        Paid = Common.Constants.ExternalOrderOrderStatus.Paid,
        Cancelled = Common.Constants.ExternalOrderOrderStatus.Cancelled,
    }
}
