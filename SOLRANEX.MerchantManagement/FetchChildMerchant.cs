using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.MerchantMessages;
using Framework.Core;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.Utilities;
using System;

namespace SOLRANEX.MerchantManagement
{
    public class FetchChildMerchant : FetchChildMerchant<FetchMerchantReq, FetchChildMerchantRes>
    {
    }
    public class FetchChildMerchant<T, R> : TransformOperationBase<T, R> where T : FetchMerchantReq, new() where R : FetchChildMerchantRes, new()
    {

        #region Protected Methods

        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Reads the MerchantRefId from the caller's profile, not from the request. If that id
            // is null, .Value throws InvalidOperationException before any lookup runs.
            responseParameter.ChildMerchant = MerchantDBHelper.GetChildMerchantIds(Convert.ToDecimal(profile.MerchantRefId.Value));
            // Fetches the aggregator-level ids for the same merchant as the child-merchant ids
            // above.
            responseParameter.AggMerchant = MerchantDBHelper.GetChildMerchantAggregatorIds(profile.MerchantRefId.Value);
            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
        }
        #endregion
    }
}
