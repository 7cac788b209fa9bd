/*
 * Runs a merchant grid search through the database helper and returns the rows with the total
 * count carried on the first row.
 */
using Framework.Core;
using System.Linq;
using Common.Message.MerchantMessages;
using SOLRANEX.DBHelper;

namespace SOLRANEX.MerchantManagement
{
    public class SearchMerchantGrid<T, R> : TransformOperationBase<T, R>
        where T : SearchMerchantReq, new()
        where R : SearchMerchantGridRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            int totalcount = 0;
            responseParameter.Merchants = MerchantDBHelper.SearchMerchantsGrid(requestParameter);
            // An empty result reports a total of 0. Otherwise the total comes from the first row
            // only, so the helper's rows must carry the overall count rather than a per-page
            // count.
            if (responseParameter.Merchants.Count > 0)
            {
                totalcount = responseParameter.Merchants.First().TotalCount;
            }
            responseParameter.TotalCount = totalcount;
            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
        }
    }
}
