/*
 * Lists the groups of the request merchant's bank, each with its merchant category codes. It runs
 * the group-fetching operation once, then the code-fetching operation once per group.
 */
using System.Linq;
using Common.Message.CubeMessages.PayLink;
using Common.Message.GroupCategoryCodeMessages;
using Framework.Core;
using SOLRANEX.GroupCategoryCodeManagement;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// The groups of the request merchant's bank with their merchant category codes (FetchBankGroups and FetchGroupCodes)
    /// </summary>
    public class GetBankGroupsCategoryCodesService : MerchantAppOperationBase<GetBankGroupsCategoryCodesReq, GetBankGroupsCategoryCodesRes>
    {
        protected override void ExecuteInternal(GetBankGroupsCategoryCodesReq requestParameter, GetBankGroupsCategoryCodesRes responseParameter)
        {
            // Both inner operations run with AllowAnonymous on this operation's bankId. A bank
            // with three groups causes four operation calls, and one with no groups returns an
            // empty list.
            responseParameter.Groups = new FetchBankGroups { AllowAnonymous = true }.ExecuteOperation(new FetchBankGroupsReq { BankId = bankId }).Groups
                .Select(g => new BankGroupCategoryCodes
                {
                    Group = g,
                    CategoryCodes = new FetchGroupCodes { AllowAnonymous = true }.ExecuteOperation(new FetchGroupCodesReq { GroupId = g.Id }).GroupCodes
                }).ToList();
            responseParameter.Success = true;
        }
    }
}
