/*
 * Looks up merchant branches by merchant reference and name and returns them as the database
 * helper gives them, marking the response successful.
 */
using Common.Message.MerchantMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace Framework.MerchantManagement
{
    /// <summary>
    /// Searches the branches (not deleted) by merchant and name
    /// </summary>
    public class SearchMerchantBranch : TransformOperationBase<SearchMerchantBranchReq, SearchMerchantBranchRes>
    {
        protected override void Execute(SearchMerchantBranchReq requestParameter, SearchMerchantBranchRes responseParameter)
        {
            // Both filters are passed through unchecked, so what an empty name or reference
            // matches is decided by SearchMerchantBranch.
            responseParameter.MerchantBranches = MerchantBranchDBHelper.SearchMerchantBranch(requestParameter.MerchantRefId, requestParameter.Name);
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
