/*
 * Saves a transaction route after checking that its BIN is not already taken by another route of
 * the same bank, then returns the stored Id.
 */
using Common.Exceptions;
using Common.Message.TransactionRouteMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.TransactionRouteManagement
{
    public class SaveTransactionRoute : SaveTransactionRoute<SaveTransactionRouteReq, SaveTransactionRouteRes>
    {

    }
    public class SaveTransactionRoute<T, R> : TransformOperationBase<T, R>
        where T : SaveTransactionRouteReq, new()
        where R : SaveTransactionRouteRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            var route = requestParameter.Route;
            var searchResult = TransactionRouteDBHelper.GetTransactionRoutes(requestParameter.Route.Bin, requestParameter.Route.BankId, 0);
            // Only the first match is compared. If route 3 already holds this BIN and bank, saving
            // route 3 passes as an update, while saving route 5 throws the business exception.
            if (searchResult.Count > 0 && searchResult[0].Id != route.Id)
            {
                throw new SOLRANEXBusinessException("This BIN already used before with this bank!");
            }
            responseParameter.Id= TransactionRouteDBHelper.SaveTransactionRoute(route);
            responseParameter.Success = SuccessEnum.SUCCESS;
        }
    }
}
