/*
 * Returns the merchants from MerchantDBHelper.GetAllCustomMerchants, called with false, without
 * reading any request field.
 */
using Common.Message.MerchantMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.MerchantManagement
{
    /// <summary>
    /// Fetches all the merchants that are not deleted
    /// </summary>
    public class FetchAllMerchant : TransformOperationBase<FetchAllMerchantReq, FetchAllMerchantRes>
    {
        protected override void Execute(FetchAllMerchantReq requestParameter, FetchAllMerchantRes responseParameter)
        {
            responseParameter.Merchants = MerchantDBHelper.GetAllCustomMerchants(false);
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
