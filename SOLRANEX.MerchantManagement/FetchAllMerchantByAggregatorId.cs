/*
 * Looks up the merchants that belong to one aggregator, together with that aggregator's MDR data,
 * and reports success. Both lookups use the request's MerchantRefId. An exception from either one
 * stops the operation before Success is set.
 */
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.MerchantMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.Utilities;

namespace SOLRANEX.MerchantManagement
{
    public class FetchAllMerchantByAggregatorId : FetchAllMerchantByAggregatorId<FetchMerchantReq, FetchAllMerchantRes>
    {
    }
    public class FetchAllMerchantByAggregatorId<T, R> : TransformOperationBase<T, R> where T : FetchMerchantReq, new() where R : FetchAllMerchantRes, new()
    {
       
        #region Protected Methods

        protected override void Execute(T requestParameter, R responseParameter)
        {
            // The merchant lookup is given the id cast to decimal. The MDR lookup below is given
            // the value unchanged.
            responseParameter.Merchants = MerchantDBHelper.GetMerchantByAggregatorId((decimal)requestParameter.MerchantRefId);
            responseParameter.MerchantMDRListData = MerchantMDRDBHelper.GetMerchantMDRByAggregatorId(requestParameter.MerchantRefId);
            responseParameter.Success = SuccessEnum.Success;
        }

        #endregion



    }

}
