/*
 * Runs a bulk merchant master search through the database helper and puts the matching rows into
 * the response.
 */
using SOLRANEX.DBHelper;
using Common.Message.MerchantMessages;
using Framework.Core;
using System.Linq;

namespace SOLRANEX.MerchantManagement
{
    public class SearchBulkMerchantMaster : SearchBulkMerchantMaster<SearchBulkMerchantMasterReq, SearchBulkMerchantMasterRes>
    {
    }
    public class SearchBulkMerchantMaster<T, R> : TransformOperationBase<T, R>
        where T : SearchBulkMerchantMasterReq, new()
        where R : SearchBulkMerchantMasterRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            int totalCount = 0;
            responseParameter.BulkMerchantMasters = BulkMerchantMasterDBHelper.SearchBulkMerchantMaster(requestParameter);
            // Each row carries TotalCount, so only the first is read; an empty result reports 0
            // instead of calling First on nothing.
            if (responseParameter.BulkMerchantMasters.Count > 0)
            {
                totalCount = responseParameter.BulkMerchantMasters.First().TotalCount;
            }
            responseParameter.TotalCount = totalCount;
            // Success is set only after the search returns, so a thrown helper error never reaches
            // this line.
            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
        }
    }
}
