/*
 * Looks up terminal merchant batches by the request's MerchantRefId and returns them as the
 * database helper gives them, marking the response successful.
 */
using Common.Message.MerchantMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.MerchantManagement
{
    /// <summary>
    /// Searches the terminal batches, of a merchant if one is asked
    /// </summary>
    public class SearchMerchantBatch : TransformOperationBase<SearchMerchantBatchsReq, SearchMerchantBatchsRes>
    {
        protected override void Execute(SearchMerchantBatchsReq requestParameter, SearchMerchantBatchsRes responseParameter)
        {
            // No check is made here on MerchantRefId; the helper alone decides what an empty id
            // matches.
            responseParameter.TerminalMerchantBatches = TerminalMerchantBatchDBHelper.SearchTerminalMerchantBatch(requestParameter.MerchantRefId);
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
