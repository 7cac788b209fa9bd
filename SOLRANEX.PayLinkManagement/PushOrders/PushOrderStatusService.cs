using Common.Message.CubeMessages.PayLink;
using Framework.Core;

namespace SOLRANEX.PayLinkManagement
{
    public class PushOrderStatusService : PushOrderStatusService<PushOrderStatusReq, PushOrderStatusRes>
    {
    }

    /// <summary>
    /// The status of an order pushed to the merchant's terminal (InvalidPushOrderId where the terminal has none of the
    /// id): NEW, Paid (with the sale that paid it), Cancelled, or Expired
    /// </summary>
    public class PushOrderStatusService<T, R> : PayLinkOperationBase<T, R>
        where T : PushOrderStatusReq, new()
        where R : PushOrderStatusRes, new()
    {
        protected override void ExecuteInternal(T requestParameter, R responseParameter)
        {
            var pushOrder = PushOrders.GetTerminalPushOrder(requestParameter.PushOrderId, requestMerchant, requestTerminal);
            responseParameter.PushOrderId = pushOrder.Id;
            responseParameter.Status = PushOrders.Status(pushOrder);
            responseParameter.TxnId = pushOrder.TxnId;
            responseParameter.Success = true;
        }
    }
}
