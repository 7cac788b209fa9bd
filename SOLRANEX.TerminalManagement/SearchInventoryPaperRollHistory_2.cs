/*
 * Searches paper-roll inventory history with the request's criteria, returns the matching rows and
 * a total count, and marks the call successful. It runs synchronously, with no background task and
 * no export.
 */
using Common.Message.TerminalMessages;
using Framework.Core;
using SOLRANEX.DBHelper;
using System.Linq;

namespace SOLRANEX.TerminalManagement
{
    public class SearchInventoryPaperRollHistory<T, R> : TransformOperationBase<T, R>
       where T : SearchInventoryPaperRollHistoryReq, new()
       where R : SearchInventoryPaperRollHistoryRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            int totalCount = 0;
            responseParameter.InventoryPaperRollHistoryList = InventoryItems_PaperRollHistoryDBHelper.SearchInventoryPaperRollHistory(requestParameter);
            if (responseParameter.InventoryPaperRollHistoryList.Count > 0)
            {
                // The total comes from the first row's TotalCount; no rows leaves it at 0.
                totalCount = responseParameter.InventoryPaperRollHistoryList.First().TotalCount;
            }
            responseParameter.TotalCount = totalCount;
            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
        }
    }
}
