/*
 * Runs a terminal template search and returns the matching rows with a total count. The request is
 * passed to the search helper as its base request type, and Success is set whether or not rows
 * came back.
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
    public class SearchTerminalTemplate : SearchTerminalTemplate<SearchTerminalTemplateReq, SearchTerminalTemplateRes> { }

    public class SearchTerminalTemplate<T, R> : TransformOperationBase<T, R> where T : SearchTerminalTemplateReq, new()
                                                                              where R : SearchTerminalTemplateRes, new()
    {
        #region --Methods--

        protected override void Execute(T requestParameter, R responseParameter)
        {
            // The helper receives the request cast to its base message type, so all search
            // criteria come from that type.
            responseParameter.TerminalTemplates = TerminalTemplateDBHelper.SearchTerminalTemplate((SearchTerminalTemplateReq)requestParameter);
            if (responseParameter.TerminalTemplates != null && responseParameter.TerminalTemplates.Count > 0)
            {
                // The first row's TotalCount is used as the total; with no rows the count keeps
                // its default value.
                Common.DbPropertyLayer.SearchTerminalTemplate terminaltemplate = responseParameter.TerminalTemplates.First();
                responseParameter.TotalCount = terminaltemplate.TotalCount;
            }
            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
        }
        #endregion
    }
}
