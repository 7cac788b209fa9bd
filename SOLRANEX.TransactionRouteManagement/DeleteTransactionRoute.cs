/*
 * Removes one transaction route, identified by the request's Id, through the database helper and
 * marks the response successful; the non-generic class pins the request and response types for the
 * generic operation.
 */
using Common.Message.TransactionRouteMessages;
using Framework.Core;

namespace SOLRANEX.TransactionRouteManagement
{
    public class DeleteTransactionRoute : DeleteransactionRoute<DeleteTransactionRouteReq, DeleteTransactionRouteRes>
    {
    }
    public class DeleteransactionRoute<T, R> : TransformOperationBase<T, R>
        where T : DeleteTransactionRouteReq, new()
        where R : DeleteTransactionRouteRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            DBHelper.TransactionRouteDBHelper.DeleteTransactionRoute(requestParameter.Id);
            responseParameter.Success = Framework.Definitions.SuccessEnum.SUCCESS;
        }
    }
}
