/*
 * Lists three pay interface services, numbered 0 to 2 in declaration order.
 */
namespace Common.Constants
{
    public enum PayInterfaceCommunicatorServices
    {
        CheckStatus,
        OrderStatus,
        TxnStatusNotification,
    }
}
