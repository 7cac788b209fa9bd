/*
 * Rejects an EntityToCount that CountEntities does not define. Otherwise it asks CountDBHelper for
 * that entity's count, filtered by the request's template, node, merchant and terminal type, and
 * answers with the number.
 */
using System;
using Common.Constants;
using Common.Exceptions;
using Common.Message.CountMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.CountManagement
{
    public class FetchCount : FetchCount<FetchCountReq, FetchCountRes>
    {
    }

    /// <summary>
    /// The count of an entity that CountEntities names, as the terminal and merchant operations count it (CountDBHelper)
    /// </summary>
    public class FetchCount<T, R> : TransformOperationBase<T, R>
        where T : FetchCountReq, new()
        where R : FetchCountRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Enum.IsDefined catches a number cast into CountEntities that names no member, so an
            // unknown entity becomes a business error before any query.
            if (!Enum.IsDefined(typeof(CountEntities), requestParameter.EntityToCount))
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }
            responseParameter.Count = CountDBHelper.GetEntityCount(requestParameter.EntityToCount, templateId: requestParameter.TemplateId, nodeId: requestParameter.NodeId,
                merchantRefID: requestParameter.MerchantRefId, terminalTypeId: requestParameter.TerminalTypeId).Count;
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
