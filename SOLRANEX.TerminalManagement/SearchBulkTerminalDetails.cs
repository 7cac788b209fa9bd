/*
 * Runs a filtered search over bulk terminal detail rows and returns them with their master record
 * and a total count.
 */
using Common.Message.TerminalMessages;
using Framework.Core;
using SOLRANEX.DBHelper;
using System.Linq;

namespace SOLRANEX.TerminalManagement
{
    public class SearchBulkTerminalDetails : SearchBulkTerminalDetails<SearchBulkTerminalDetailsReq, SearchBulkTerminalDetailsRes>
    {
    }

    public class SearchBulkTerminalDetails<T, R> : TransformOperationBase<T, R>
        where T : SearchBulkTerminalDetailsReq, new()
        where R : SearchBulkTerminalDetailsRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            var totalCount=0;
            responseParameter.BulkTerminalDetails = BulkTerminalDetailsDBHelper.SearchBulkTerminalDetails(requestParameter);
            responseParameter.BulkTerminalMaster = BulkTerminalMasterDBHelper.GetBulkTerminalMaster(requestParameter.BulkTerminalMasterId);
            if (responseParameter.BulkTerminalDetails.Count > 0)
            {
               // The total count is read from the first returned row, which carries it. With no
               // rows it stays 0.
               totalCount = responseParameter.BulkTerminalDetails.FirstOrDefault().TotalCount;
            }
            responseParameter.TotalCount = totalCount;
            responseParameter.Success = Framework.Definitions.SuccessEnum.True;
        }
    }
}
