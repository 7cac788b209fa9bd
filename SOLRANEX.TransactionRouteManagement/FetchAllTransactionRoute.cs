/*
 * Returns every stored transaction route in the response. The non-generic class binds the generic
 * operation to its own request and response types. The validate, before and after hooks only call
 * their base versions, so Execute does the only work of its own.
 */
using Common.Message.TransactionRouteMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.TransactionRouteManagement
{
    public class FetchAllTransactionRoute : FetchAllTransactionRoute<FetchAllTransactionRouteReq, FetchAllTransactionRouteRes>
    {

    }
    public class FetchAllTransactionRoute<T, R> : TransformOperationBase<T, R>
        where T : FetchAllTransactionRouteReq, new()
        where R : FetchAllTransactionRouteRes, new()
    {
        protected override void ValidateRequest(T requestParameter)
        {
            base.ValidateRequest(requestParameter);
        }

        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            base.BeforeExecute(requestParameter, responseParameter);
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
          
             

                // No filter is applied: the helper's list is passed through as is, and success is
                // set only if that call does not throw.
                responseParameter.Routes = TransactionRouteDBHelper.GetAllRoutes();
                responseParameter.Success = SuccessEnum.SUCCESS;

        }

        protected override void AfterExecute(T requestParameter, R responseParameter)
        {
            base.AfterExecute(requestParameter, responseParameter);
        }
    }
}
