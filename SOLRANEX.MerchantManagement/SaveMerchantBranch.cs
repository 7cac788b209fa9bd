/*
 * Saves a merchant branch after two guards: a request without a branch is refused as invalid, and
 * a branch whose MerchantRefId finds no merchant is refused as a business error. The id returned
 * by the save goes into the response.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.MerchantMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.MerchantManagement
{
    /// <summary>
    /// Adds or changes (or, by IsDeleted, deletes) a branch of a merchant
    /// </summary>
    public class SaveMerchantBranch : TransformOperationBase<SaveMerchantBranchReq, SaveMerchantBranchRes>
    {
        protected override void Execute(SaveMerchantBranchReq requestParameter, SaveMerchantBranchRes responseParameter)
        {
            if (requestParameter.MerchantBranch == null)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }
            // The parent merchant is checked first, so no branch is written for a merchant that
            // GetMerchant cannot find.
            if (MerchantDBHelper.GetMerchant(requestParameter.MerchantBranch.MerchantRefId) == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.MerchantNotExistsError);
            }
            responseParameter.Id = MerchantBranchDBHelper.SaveMerchantBranch(requestParameter.MerchantBranch);
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
