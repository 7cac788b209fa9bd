/*
 * Returns the branches of the merchant given by MerchantRefId, dropping any branch whose IsDeleted
 * flag is set.
 */
using Common.Message.MerchantMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.MerchantManagement
{
    /// <summary>
    /// Fetches the merchant's branches that are not deleted
    /// </summary>
    public class FetchAllMerchantBranch : TransformOperationBase<FetchAllMerchantBranchReq, FetchAllMerchantBranchRes>
    {
        protected override void Execute(FetchAllMerchantBranchReq requestParameter, FetchAllMerchantBranchRes responseParameter)
        {
            // The full branch list is read first and filtered in memory; FindAll yields an empty
            // list when no branch remains.
            responseParameter.MerchantBranches = MerchantBranchDBHelper.GetMerchantBranchesByMerchantRefId(requestParameter.MerchantRefId).FindAll(b => !b.IsDeleted);
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
