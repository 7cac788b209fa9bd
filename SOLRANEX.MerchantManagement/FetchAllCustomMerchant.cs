/*
 * Returns the full list of custom merchants and always reports success. No field of the request is
 * read, so every caller gets the same result.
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
    public class FetchAllCustomMerchant : FetchAllCustomMerchant<FetchAllMerchantReq, FetchAllCustomMerchantRes>
    {
    }
    public class FetchAllCustomMerchant<T, R> : TransformOperationBase<T, R> where T : FetchAllMerchantReq, new() where R : FetchAllCustomMerchantRes, new()
    {

        #region Protected Methods

        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Any exception from the database helper propagates before Success is set.
            responseParameter.Merchants = MerchantDBHelper.GetAllCustomMerchants(false);
            responseParameter.Success = SuccessEnum.Success;
        }

        #endregion



    }

}
