/*
 * Lists the request merchant first, then the merchants found under its MerchantRefId as
 * aggregator, in the shape that the merchant app reads.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using SOLRANEX.DBHelper;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// The merchants the request merchant's app works for: the merchant and, for an aggregator, its sub-merchants
    /// </summary>
    public class FetchAllMerchantDataService : MerchantAppOperationBase<FetchAllMerchantReq, FetchAllMerchantRes>
    {
        protected override void ExecuteInternal(FetchAllMerchantReq requestParameter, FetchAllMerchantRes responseParameter)
        {
            var merchants = new List<Common.DbPropertyLayer.Merchant> { requestMerchant };
            // Deleted merchants are skipped, and the request merchant is filtered out so it cannot
            // appear twice if the lookup returns it.
            merchants.AddRange(MerchantDBHelper.GetMerchantByAggregatorId(requestMerchant.MerchantRefId).Where(m => !m.IsDeleted && m.MerchantRefId != requestMerchant.MerchantRefId));
            // MerchantId is formatted with "0", so a value of 1234 gives "1234" with no decimals.
            responseParameter.Merchants = merchants.Select(m => new MerchantAppMerchant { MerchantId = m.MerchantId.ToString("0"), MerchantName = m.MerchantName, IsAggregator = m.IsAggregator }).ToList();
            responseParameter.Success = true;
        }
    }
}
