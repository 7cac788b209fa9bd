/*
 * Looks up one transaction route by the request's Id and puts it in the response; the non-generic
 * class fixes the message types.
 */
using Common.Message.TransactionRouteMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.TransactionRouteManagement
{
    public class FetchTransactionRoute : FetchTransactionRoute<FetchTransactionRouteReq, FetchTransactionRouteRes>
    {

    }
    public class FetchTransactionRoute<T, R> : TransformOperationBase<T, R>
        where T : FetchTransactionRouteReq, new()
        where R : FetchTransactionRouteRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Success is reported whatever the helper returns, as long as it does not throw.
            responseParameter.Route = TransactionRouteDBHelper.GetTransactionRoute(requestParameter.Id);
            responseParameter.Success = SuccessEnum.SUCCESS;
        }
    }
}
