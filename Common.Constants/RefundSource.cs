/*
 * Lists three refund sources, numbered 0 to 2 in declaration order.
 */
namespace Common.Constants
{
    public enum RefundSource
    {
        ConciergeMiddleware,
        OnlineRefund,
        Agent,
    }
}
