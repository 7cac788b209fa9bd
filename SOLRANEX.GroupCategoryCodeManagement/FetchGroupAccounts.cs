/*
 * Returns the accounts of the group whose id the request gives.
 */
using Common.Message.GroupCategoryCodeMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.GroupCategoryCodeManagement
{
    public class FetchGroupAccounts : FetchGroupAccounts<FetchGroupAccountsReq, FetchGroupAccountsRes>
    {
    }

    /// <summary>
    /// The accounts of a group
    /// </summary>
    public class FetchGroupAccounts<T, R> : TransformOperationBase<T, R>
        where T : FetchGroupAccountsReq, new()
        where R : FetchGroupAccountsRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // The group's existence is not checked here, unlike in FetchGroupData; Success is set
            // whatever the helper returns.
            responseParameter.GroupAccounts = GroupCategoryCodeDbHelper.GetGroupAccounts(requestParameter.GroupId);
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
