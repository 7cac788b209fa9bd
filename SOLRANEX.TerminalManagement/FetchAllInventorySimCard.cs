/*
 * Returns every inventory SIM card. The non-generic class fixes the message types, and Execute
 * fills the response list from the database helper before marking it successful.
 */
using Common.Message.TerminalMessages.InventorySimCard;
using Framework.Core;
using Framework.Definitions;
using Framework.Definitions.Transform;
using SOLRANEX.DBHelper;

namespace SOLRANEX.TerminalManagement
{
    public class FetchAllInventorySimCard : FetchAllInventorySimCard<FetchAllInventorySimCardReq, FetchAllInventorySimCardRes>
    {

    }
    public class FetchAllInventorySimCard<T, R> : TransformOperationBase<T, R>
        where T : FetchAllInventorySimCardReq, new()
        where R : FetchAllInventorySimCardRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // The request carries no filter, and none of its fields are read.
            responseParameter.InventorySimCards = InventorySIMCardDBHelper.GetAllInventorySIMCards();
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
