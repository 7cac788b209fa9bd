/*
 * Searches settlements after turning the -1 placeholder in the merchant and terminal filters into
 * null, then copies the total count from the first result row.
 */
#region Using Directives

using Common.Message.TransactionMessages;
using Framework.Core;
using SOLRANEX.DBHelper;
using System.Linq;
using Common.DbPropertyLayer;
using Common.Constants;
using Framework.Definitions;
using SOLRANEX.Utilities;
using Framework.Manager;

#endregion Using Directives

#pragma warning disable 1591

namespace SOLRANEX.TransactionManagement
{
    /// <summary>
    /// Fixes the generic operation to the settlement search request and response types.
    /// </summary>
    [JsonNetFilter]
    public class SearchSettlement : SearchSettlement<SearchSettlementReq, SearchSettlementRes>
    {
        public SearchSettlement()
        {
        }
    }

    public class SearchSettlement<T, R> : TransformOperationBase<T, R>
        where T : SearchSettlementReq, new()
        where R : SearchSettlementRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // The request is changed in place, so the helper receives null rather than -1 for an
            // unselected merchant or terminal.
            int minValue = -1;
            if (requestParameter.MerchantRefId == minValue)
            {
                requestParameter.MerchantRefId = null;
            }

            if (requestParameter.TerminalId == minValue)
            {
                requestParameter.TerminalId = null;
            }

            responseParameter.SettlementList = SettlementDBHelper.SearchSettlement(requestParameter);
            // With a null or empty list, TotalCount keeps its default.
            if (responseParameter.SettlementList != null && responseParameter.SettlementList.Count > 0)
            {
                responseParameter.TotalCount = responseParameter.SettlementList.First().TotalCount;
            }
        }
    }

}
