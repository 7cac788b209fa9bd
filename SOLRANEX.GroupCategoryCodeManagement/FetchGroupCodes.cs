/*
 * Returns the merchant category codes of the group whose id the request gives.
 */
using Common.Message.GroupCategoryCodeMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.GroupCategoryCodeManagement
{
    public class FetchGroupCodes : FetchGroupCodes<FetchGroupCodesReq, FetchGroupCodesRes>
    {
    }

    /// <summary>
    /// The merchant category codes of a group
    /// </summary>
    public class FetchGroupCodes<T, R> : TransformOperationBase<T, R>
        where T : FetchGroupCodesReq, new()
        where R : FetchGroupCodesRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // The group's existence is not checked here, unlike in FetchGroupData; Success is set
            // whatever the helper returns.
            responseParameter.GroupCodes = GroupCategoryCodeDbHelper.GetGroupCategoryCodes(requestParameter.GroupId);
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
