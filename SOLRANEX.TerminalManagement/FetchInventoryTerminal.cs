/*
 * Fetches a single inventory terminal, either by its own Id or by the terminal node it is linked
 * to, after rejecting requests that give neither.
 */
using Framework.Core;
using SOLRANEX.DBHelper;
using Common.Message.TerminalMessages;
using Framework.Definitions;
using Common.Exceptions;
using Common.Constants;

namespace SOLRANEX.TerminalManagement
{
    public class FetchInventoryTerminal : FetchInventoryTerminal<FetchInventoryTerminalReq,FetchInventoryTerminalRes>
    {
    }
    public class FetchInventoryTerminal<T, R> : TransformOperationBase<T, R>
        where T : FetchInventoryTerminalReq, new()
        where R : FetchInventoryTerminalRes, new()
    {
        protected override void ValidateRequest(T requestParameter)
        {
            // Only the case where both are zero is rejected. Negative values pass validation but
            // match no branch in Execute, so InventoryTerminal is never assigned.
            if (requestParameter.Id==0 && requestParameter.TerminalNodeId == 0)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }
        }
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Id wins when both are positive; TerminalNodeId is tried only when Id is not
            // positive.
            if (requestParameter.Id > 0)
            {
                responseParameter.InventoryTerminal = InventoryTerminalDBHelper.GetInventoryTerminal(requestParameter.Id);
            }
            else if (requestParameter.TerminalNodeId > 0)
            {
                responseParameter.InventoryTerminal = InventoryTerminalDBHelper.GetInventoryTerminalByNodeId(requestParameter.TerminalNodeId);
            }
            // WebTerminal is cleared only when a terminal was found. On a miss the response still
            // reports success with a null InventoryTerminal.
            if(responseParameter.InventoryTerminal!=null)
            {
                responseParameter.WebTerminal = null;
            }
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
