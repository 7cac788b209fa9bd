/*
 * Returns the full paper-roll inventory list from the database helper and marks the call
 * successful. The non-generic class fixes the request and response types for the generic
 * operation.
 */
using Common.Message.TerminalMessages;
using Framework.Core;
using SOLRANEX.DBHelper;

namespace SOLRANEX.TerminalManagement
{
    public class FetchAllInventoryPaperRoll : FetchAllInventoryPaperRoll<FetchAllInventoryPaperRollReq, FetchAllInventoryPaperRollRes>
    {
    }
    public class FetchAllInventoryPaperRoll<T, R> : TransformOperationBase<T, R>
       where T : FetchAllInventoryPaperRollReq, new()
       where R : FetchAllInventoryPaperRollRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // The request's fields are not read here; the helper's result is placed into the
            // response as returned.
            responseParameter.InventoryPaperRolls = InventoryItems_PaperRollDBHelper.GetAllInventoryItems_PaperRolls();
            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
        }
    }
}
