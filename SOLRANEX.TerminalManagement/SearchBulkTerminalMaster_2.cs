namespace SOLRANEX.TerminalManagement
{
    using System.Linq;
    using Common.Message.TerminalMessages;
    using Framework.Core;
    using Framework.Definitions;
    using Framework.Definitions.Transform;
    using SOLRANEX.DBHelper;

    /// <summary>
    /// The request / response transform class that processes the operation to search for bulk terminal master 
    /// </summary>
    /// <typeparam name="T">Represents the transform requests that are passed into the Process method, these object we be passed to the relevant methods that does the transaction</typeparam>
    /// <typeparam name="R">Defines the transform response to the caller side.The values assigned to this object will be deserialized and passed to the caller side</typeparam>
    public class SearchBulkTerminalMaster<T, R> : TransformOperationBase<T, R>
               where T : SearchBulkTerminalMasterReq, new()
               where R : SearchBulkTerminalMasterRes, new()
    {
        /// <summary>
        /// The whole request is the search filter. The total count is read from the result rows,
        /// not computed here.
        /// </summary>
        protected override void Execute(T requestParameter, R responseParameter)
        {
            int totalCount = 0;
            responseParameter.BulkTerminalMasters = BulkTerminalMasterDBHelper.SearchBulkTerminalMaster(requestParameter);
            // The total is taken from the first row. An empty result leaves the total at 0.
            if (responseParameter.BulkTerminalMasters.Count > 0)
                totalCount = responseParameter.BulkTerminalMasters.First().TotalCount;

            responseParameter.TotalCount = totalCount;

            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
