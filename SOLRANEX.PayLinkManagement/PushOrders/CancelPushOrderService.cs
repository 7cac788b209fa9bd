using System;
using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using SOLRANEX.DBHelper;

namespace SOLRANEX.PayLinkManagement
{
    public class CancelPushOrderService : CancelPushOrderService<CancelPushOrderReq, CancelPushOrderRes>
    {
    }

    /// <summary>
    /// Cancels an order pushed to the merchant's terminal (InvalidPushOrderId where the terminal has none of the id): only
    /// a NEW one (PushOrderNotWaiting otherwise), which no sale then pays
    /// </summary>
    public class CancelPushOrderService<T, R> : PayLinkOperationBase<T, R>
        where T : CancelPushOrderReq, new()
        where R : CancelPushOrderRes, new()
    {
        protected override void ExecuteInternal(T requestParameter, R responseParameter)
        {
            var pushOrder = PushOrders.GetTerminalPushOrder(requestParameter.PushOrderId, requestMerchant, requestTerminal);
            if (pushOrder.Status != PushPaymentOrderEnums.PushOrderStatus.NEW)
            {
                throw new SOLRANEXBusinessException(PayLinkOrderConstants.PushOrderNotWaiting);
            }
            pushOrder.Status = PushPaymentOrderEnums.PushOrderStatus.Cancelled;
            pushOrder.UpdateTime = DateTime.Now;
            PushPaymentOrderDBHelper.SavePushPaymentOrder(pushOrder);
            responseParameter.PushOrderId = pushOrder.Id;
            responseParameter.Status = PushOrders.Status(pushOrder);
            responseParameter.Success = true;
        }
    }
}
