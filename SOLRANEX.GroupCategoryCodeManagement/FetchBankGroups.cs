using Common.Message.GroupCategoryCodeMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.GroupCategoryCodeManagement
{
    public class FetchBankGroups : FetchBankGroups<FetchBankGroupsReq, FetchBankGroupsRes>
    {
    }

    /// <summary>
    /// The bank's groups of merchant category codes (of all banks where none is asked)
    /// </summary>
    public class FetchBankGroups<T, R> : TransformOperationBase<T, R>
        where T : FetchBankGroupsReq, new()
        where R : FetchBankGroupsRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.Groups = GroupCategoryCodeDbHelper.GetBankGroups(requestParameter.BankId);
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
