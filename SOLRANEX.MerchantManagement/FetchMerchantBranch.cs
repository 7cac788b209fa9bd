/*
 * Returns the merchant branch whose id matches the request's Id.
 */
using Common.Message.MerchantMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.MerchantManagement
{
    /// <summary>
    /// Fetches a merchant branch by its id
    /// </summary>
    public class FetchMerchantBranch : TransformOperationBase<FetchMerchantBranchReq, FetchMerchantBranchRes>
    {
        protected override void Execute(FetchMerchantBranchReq requestParameter, FetchMerchantBranchRes responseParameter)
        {
            // No null check follows, so the response holds whatever GetMerchantBranch returned and
            // still reports success.
            responseParameter.MerchantBranch = MerchantBranchDBHelper.GetMerchantBranch(requestParameter.Id);
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
