/*
 * Runs a configuration change-history search and returns the matching rows with a total count. The
 * request is passed to the search helper as its base request type, and the count is read from the
 * returned rows.
 */
using SOLRANEX.DBHelper;
using Common.Constants;
using Framework.Core;
using Common.Message.TerminalMessages;
using Common.Exceptions;
using System.Linq;
using Common.DbPropertyLayer;

namespace SOLRANEX.TerminalManagement
{
    public class SearchConfigHistory : SearchConfigHistory<SearchConfigHistoryReq, SearchConfigHistoryRes> { }

    public class SearchConfigHistory<T, R> : TransformOperationBase<T, R> where T : SearchConfigHistoryReq, new()
                                                                        where R : SearchConfigHistoryRes, new()
    {
        #region --Methods--

        protected override void Execute(T requestParameter, R responseParameter)
        {
            // The helper receives the request cast to its base message type, so all search
            // criteria come from that type.
            responseParameter.ChangeActions = AuditConfigurationChangeActionDBHelper.SearchConfigHistory((SearchConfigHistoryReq)requestParameter);
            if (responseParameter.ChangeActions != null && responseParameter.ChangeActions.Count > 0)
            {
                // The first row's TotalCount is used as the total; with no rows the count keeps
                // its default value.
                Common.DbPropertyLayer.SearchConfigHistory terminaltemplate = responseParameter.ChangeActions.First();
                responseParameter.TotalCount = terminaltemplate.TotalCount;
            }
            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
        }
        #endregion
    }
}
