/*
 * Looks up one inventory SIM card by the request's InventoryId and returns it in the response's
 * InventSimCard field, marking the call successful.
 */
using Common.Message.TerminalMessages.InventorySimCard;
using Framework.Core;
using Framework.Definitions;
using Framework.Definitions.Transform;
using SOLRANEX.DBHelper;

namespace SOLRANEX.TerminalManagement
{
    public class FetchInventorySimCard : FetchInventorySimCard<FetchInventorySimCardReq, FetchInventorySimCardRes>
    {

    }
    public class FetchInventorySimCard<T, R> : TransformOperationBase<T, R>
        where T : FetchInventorySimCardReq, new()
        where R : FetchInventorySimCardRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.InventSimCard = InventorySIMCardDBHelper.GetInventorySIMCard(requestParameter.InventoryId);
            // Success is set without checking whether the helper found a card, so callers must
            // test InventSimCard themselves.
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
