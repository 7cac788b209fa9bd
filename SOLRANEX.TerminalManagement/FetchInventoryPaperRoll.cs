/*
 * Looks up one paper-roll inventory record by the request's InventoryId, puts it in the response
 * and marks the call successful. The non-generic class fixes the message types for the generic
 * operation.
 */
using Common.Message.TerminalMessages;
using Framework.Core;
using SOLRANEX.DBHelper;

namespace SOLRANEX.TerminalManagement
{
    public class FetchInventoryPaperRoll : FetchInventoryPaperRoll<FetchInventoryPaperRollReq, FetchInventoryPaperRollRes>
    {
    }
    public class FetchInventoryPaperRoll<T, R> : TransformOperationBase<T, R>
       where T : FetchInventoryPaperRollReq, new()
       where R : FetchInventoryPaperRollRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // InventoryId is the only request field read.
            responseParameter.InventPaperRoll = InventoryItems_PaperRollDBHelper.GetInventoryItems_PaperRoll(requestParameter.InventoryId);
            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
        }
    }
}
