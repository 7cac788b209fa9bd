/*
 * Returns a group together with its merchant category codes and its accounts, or fails with
 * InvalidRequest when the group id is unknown.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.GroupCategoryCodeMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.GroupCategoryCodeManagement
{
    public class FetchGroupData : FetchGroupData<FetchGroupDataReq, FetchGroupDataRes>
    {
    }

    /// <summary>
    /// A group with its merchant category codes and its accounts
    /// </summary>
    public class FetchGroupData<T, R> : TransformOperationBase<T, R>
        where T : FetchGroupDataReq, new()
        where R : FetchGroupDataRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // The group is read first so an unknown id stops the operation before the codes and
            // accounts are read.
            responseParameter.Group = GroupCategoryCodeDbHelper.GetBankGroup(requestParameter.GroupId);
            if (responseParameter.Group == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }
            // These are separate helper calls with no transaction around them.
            responseParameter.GroupCodes = GroupCategoryCodeDbHelper.GetGroupCategoryCodes(requestParameter.GroupId);
            responseParameter.GroupAccounts = GroupCategoryCodeDbHelper.GetGroupAccounts(requestParameter.GroupId);
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
