/*
 * Fills a search response with matching bulk merchant detail rows and their parent master record,
 * both read through database helpers, then copies the overall count from the first detail row.
 */
using SOLRANEX.DBHelper;
using Common.Message.MerchantMessages;
using Framework.Core;
using System.Linq;

namespace SOLRANEX.MerchantManagement
{
    public class SearchBulkMerchantDetails : SearchBulkMerchantDetails<SearchBulkMerchantDetailsReq, SearchBulkMerchantDetailsRes>
    {
    }
    public class SearchBulkMerchantDetails<T, R> : TransformOperationBase<T, R>
        where T : SearchBulkMerchantDetailsReq, new()
        where R : SearchBulkMerchantDetailsRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            int totalCount = 0;
            responseParameter.BulkMerchantDetails = BulkMerchantDetailsDBHelper.SearchBulkMerchantDetails(requestParameter);
            // The master is looked up by the request's BulkMerchantMasterId on its own, whether or
            // not any detail rows matched.
            responseParameter.BulkMerchantMaster = BulkMerchantMasterDBHelper.GetBulkMerchantMaster(requestParameter.BulkMerchantMasterId);
            // Each row carries the same TotalCount, so reading the first suffices; an empty list
            // leaves the count at 0.
            if (responseParameter.BulkMerchantDetails.Count > 0)
            {
                totalCount = responseParameter.BulkMerchantDetails.First().TotalCount;
            }
            responseParameter.TotalCount = totalCount;
            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
        }
    }
}
