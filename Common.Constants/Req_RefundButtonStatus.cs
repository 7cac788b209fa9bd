namespace Common.Constants
{
    /// <summary>
    /// Refund button modes, numbered by declaration order from HostRefund 0 to VoidPurchase 4.
    /// </summary>
    public enum Req_RefundButtonStatus
    {
        HostRefund,
        OnlyVoidRefund,
        RefundByTokenOnly,
        VendorRefund,
        VoidPurchase,
    }
}
