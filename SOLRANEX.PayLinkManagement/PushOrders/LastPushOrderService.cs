using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using SOLRANEX.DBHelper;

namespace SOLRANEX.PayLinkManagement
{
    public class LastPushOrderService : LastPushOrderService<LastPushOrderReq, LastPushOrderRes>
    {
    }

    /// <summary>
    /// The newest order pushed to the merchant's terminal that waits for its payment (NEW, not expired), which the
    /// terminal then pays (NoPushOrderWaiting where none does)
    /// </summary>
    public class LastPushOrderService<T, R> : PayLinkOperationBase<T, R>
        where T : LastPushOrderReq, new()
        where R : LastPushOrderRes, new()
    {
        protected override void ExecuteInternal(T requestParameter, R responseParameter)
        {
            var pushOrder = PushPaymentOrderDBHelper.GetLastPushOrder(requestMerchant.MerchantRefId, requestTerminal.NodeId);
            if (pushOrder == null)
            {
                throw new SOLRANEXBusinessException(PayLinkOrderConstants.NoPushOrderWaiting);
            }
            PushOrders.Fill(responseParameter, pushOrder);
            responseParameter.Success = true;
        }
    }
}
