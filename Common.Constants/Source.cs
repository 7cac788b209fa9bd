namespace Common.Constants
{
    /// <summary>
    /// Where a refund (the values of RefundSource: a channel's refund is an online one) or a MoMo Pay payment comes from
    /// </summary>
    public enum Source
    {
        Card,
        QR,
        Agent,
        BankGateway,
        Channel = RefundSource.OnlineRefund,
    }
}
