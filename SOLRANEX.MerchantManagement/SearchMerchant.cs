/*
 * Runs the merchant grid search with the whole request as its filter and returns the rows it
 * finds, with their count, as a successful response.
 */
using Common.Message.MerchantMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.MerchantManagement
{
    /// <summary>
    /// Searches the merchants (not deleted) with their total count
    /// </summary>
    public class SearchMerchant : TransformOperationBase<SearchMerchantReq, SearchMerchantRes>
    {
        protected override void Execute(SearchMerchantReq requestParameter, SearchMerchantRes responseParameter)
        {
            responseParameter.Merchants = MerchantDBHelper.SearchMerchantsGrid(requestParameter);
            // TotalCount is the number of rows this search returned, so it follows whatever limits
            // SearchMerchantsGrid applies to the list.
            responseParameter.TotalCount = responseParameter.Merchants.Count;
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
