using Common.Message.CubeMessages.PayLink;
using Framework.Core;

namespace SOLRANEX.PayLinkManagement
{
    public class PushOrderDetailsService : PushOrderDetailsService<PushOrderDetailsReq, PushOrderDetailsRes>
    {
    }

    /// <summary>
    /// An order pushed to the merchant's terminal (InvalidPushOrderId where the terminal has none of the id)
    /// </summary>
    public class PushOrderDetailsService<T, R> : PayLinkOperationBase<T, R>
        where T : PushOrderDetailsReq, new()
        where R : PushOrderDetailsRes, new()
    {
        protected override void ExecuteInternal(T requestParameter, R responseParameter)
        {
            PushOrders.Fill(responseParameter, PushOrders.GetTerminalPushOrder(requestParameter.PushOrderId, requestMerchant, requestTerminal));
            responseParameter.Success = true;
        }
    }
}
