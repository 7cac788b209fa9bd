using Common.Message.TerminalMessages;
using Framework.Core;
using SOLRANEX.DBHelper;
using System.Linq;

namespace SOLRANEX.TerminalManagement
{
    /// <summary>
    /// Searches the inventory terminals page by page, as its twins do for SIM cards and paper rolls
    /// </summary>
    public class SearchInventoryTerminal<T, R> : TransformOperationBase<T, R>
       where T : SearchInventoryTerminalReq, new()
       where R : SearchInventoryTerminalRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.InventoryTerminals = InventoryTerminalDBHelper.SearchInventoryTerminal(requestParameter);
            responseParameter.TotalCount = responseParameter.InventoryTerminals.Count > 0 ? responseParameter.InventoryTerminals.First().TotalCount : 0;
            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
        }
    }
}
