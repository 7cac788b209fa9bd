namespace Common.Constants
{
    /// <summary>
    /// Where a refund comes from (the values of RefundSource): a channel's refund is an online one
    /// </summary>
    public enum Source
    {
        Channel = RefundSource.OnlineRefund
    }
}
