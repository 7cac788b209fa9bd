/*
 * Returns a list of inventory terminals through the TransformOperationBase pipeline. A request
 * flagged for deployment is filtered by merchant reference; any other request loads the full
 * inventory list. Either way the response is marked successful.
 */
using Common.Message.TerminalMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.TerminalManagement
{
    public class FetchAllInventoryTerminal : FetchAllInventoryTerminal<FetchAllInventoryTerminalReq, FetchAllInventoryTerminalRes>
    {
    }
    public class FetchAllInventoryTerminal<T, R> : TransformOperationBase<T,R>
        where T : FetchAllInventoryTerminalReq, new()
        where R : FetchAllInventoryTerminalRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // IsForDeploy alone picks the query, so MerchantRefId is read only on the deploy path.
            if (requestParameter.IsForDeploy)
            {
                responseParameter.InventoryTerminals = InventoryTerminalDBHelper.GetTerminalsForDeploy(requestParameter.MerchantRefId);
            }
            else
            {
                responseParameter.InventoryTerminals = InventoryTerminalDBHelper.GetInventoryTerminals();
            }
            
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
