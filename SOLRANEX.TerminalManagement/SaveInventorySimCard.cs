/*
 * Validates and saves one inventory SIM card through the database helper. Deleted cards are
 * detached from their terminal before being stored.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.TerminalMessages.InventorySimCard;
using Framework.Core;
using Framework.Definitions;
using Framework.Definitions.Transform;
using SOLRANEX.DBHelper;

namespace SOLRANEX.TerminalManagement
{
    public class SaveInventorySimCard : SaveInventorySimCard<SaveInventorySimCardReq, SaveInventorySimCardRes>
    {

    }
    public class SaveInventorySimCard<T, R> : TransformOperationBase<T, R>
        where T : SaveInventorySimCardReq, new()
        where R : SaveInventorySimCardRes, new()
    {
        protected override void ValidateRequest(T requestParameter)
        {
            // A request with no card is rejected by throwing with the InvalidRequest constant.
            if (requestParameter.InventSimCard == null)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }
        }
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // A deleted card keeps no terminal link: TerminalNodeId is cleared on the request's
            // own object before it is passed to the save call.
            if (requestParameter.InventSimCard.IsDeleted)
            {
                requestParameter.InventSimCard.TerminalNodeId = null;
            }
            InventorySIMCardDBHelper.SaveInventorySIMCard(requestParameter.InventSimCard);

            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
