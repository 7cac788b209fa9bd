/*
 * Lists terminals with their last transaction, selected either by merchant or by merchant branch.
 * BeforeExecute requires at least one of the two ids. Execute queries by merchant when
 * MerchantRefId is present and uses MerchantBranchId only otherwise. Both paths take the total
 * count from the first row and default it to zero.
 */
#region Using Directives

using Common.Constants;
using Common.Exceptions;
using Common.Message.TransactionMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;
using System.Linq;

#endregion Using Directives

#pragma warning disable 1591

namespace SOLRANEX.TransactionManagement
{
    #region Legacy
    /// <summary>
    /// Fixes the generic operation to the terminal last-transaction request and response types.
    /// </summary>
    [JsonNetFilter]
    public class SearchTerminalsLastTransaction : SearchTerminalsLastTransaction<SearchTerminalsLastTransactionReq, SearchTerminalsLastTransactionRes>
    {
        public SearchTerminalsLastTransaction() : base()
        {
        }
    }

    #endregion Legacy

    public class SearchTerminalsLastTransaction<T, R> : TransformOperationBase<T, R>
        where T : SearchTerminalsLastTransactionReq, new()
        where R : SearchTerminalsLastTransactionRes, new()
    {
        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            // Only a request with neither id is rejected; one carrying both passes and is searched
            // by merchant.
            if (!requestParameter.MerchantRefId.HasValue)
            {
                if (!requestParameter.MerchantBranchId.HasValue)
                {
                    throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
                }
            }
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            int totalCount = 0;
            // MerchantRefId takes precedence, so a branch id sent alongside it does not choose the
            // query.
            if (requestParameter.MerchantRefId.HasValue)
            {
                responseParameter.TerminalsLastTransactionList = TransactionDBHelper.SearchTerminalsLastTransactionsByMerchantRefId(requestParameter);
                // An empty list leaves totalCount at 0.
                if (responseParameter.TerminalsLastTransactionList.Count > 0)
                {
                    totalCount = responseParameter.TerminalsLastTransactionList.First().TotalCount;
                }

                responseParameter.TotalCount = totalCount;
            }
            else if (requestParameter.MerchantBranchId.HasValue)
            {
                responseParameter.TerminalsLastTransactionList = TransactionDBHelper.SearchTerminalsLastTransactionsByMerchantBranchId(requestParameter);
                if (responseParameter.TerminalsLastTransactionList.Count > 0)
                {
                    totalCount = responseParameter.TerminalsLastTransactionList.First().TotalCount;
                }

                responseParameter.TotalCount = totalCount;
            }

            // Set after either query, since BeforeExecute ensures one of the two ids is present.
            responseParameter.Success = SuccessEnum.Success;
        }

    }
}
