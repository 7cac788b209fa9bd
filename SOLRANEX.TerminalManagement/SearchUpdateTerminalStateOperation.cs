/*
 * Searches terminals by template update state and returns the page of results together with update
 * counts for the requested template. The search receives the whole request, and the total is read
 * from the first result row. Two count queries for the template's not-updated and updated
 * terminals fill the remaining totals.
 */
using System.Data.SqlTypes;
using System.Linq;
using Common.DbPropertyLayer;
using Common.Message.TerminalMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Definitions.Transform;
using SOLRANEX.DBHelper;
using Common.Constants;
using Common.Exceptions;
using Newtonsoft.Json;
using Framework.Manager;


namespace SOLRANEX.TerminalManagement
{
    public class SearchUpdateTerminalState : SearchUpdateTerminalState<SearchUpdateTerminalStateReq, SearchUpdateTerminalStateRes>
    {

    }
    public class SearchUpdateTerminalState<T, R> : TransformOperationBase<T, R>
            where T : Common.Message.TerminalMessages.SearchUpdateTerminalStateReq, new()
            where R : Common.Message.TerminalMessages.SearchUpdateTerminalStateRes, new()
    {

        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.Terminals = TerminalTemplateDBHelper.SearchUpdateTerminalState(requestParameter);
            // TotalCount is read from the first row, so an empty or null result leaves it at its
            // default.
            if(responseParameter.Terminals!=null && responseParameter.Terminals.Count>0)
            {
                var firstItem = responseParameter.Terminals.First();
                responseParameter.TotalCount = firstItem.TotalCount;
            }
            // A null count result leaves the matching response count unchanged.
            var notUpdatedCount = CountDBHelper.GetEntityCount(CountEntities.GetNotUpdatedTerminalsCount, 0, requestParameter.TerminalTemplateId);
            if(notUpdatedCount!=null)
                responseParameter.NotUpdatedCount = notUpdatedCount.Count;
            var updatedCount = CountDBHelper.GetEntityCount(CountEntities.GetUpdatedTerminalsCount, 0, requestParameter.TerminalTemplateId);
            if (updatedCount != null)
                responseParameter.UpdatedCount = updatedCount.Count;
            // Success is set only after every query has returned; an exception in any of them ends
            // Execute before this line.
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
