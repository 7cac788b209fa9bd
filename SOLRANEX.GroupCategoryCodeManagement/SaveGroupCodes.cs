/*
 * Checks a list of merchant category code ids against a group and passes it to
 * GroupCategoryCodeDbHelper.SaveGroupCategoryCodes inside a transaction.
 */
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using Common.Constants;
using Common.Exceptions;
using Common.Message.GroupCategoryCodeMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.GroupCategoryCodeManagement
{
    public class SaveGroupCodes : SaveGroupCodes<SaveGroupCodesReq, SaveGroupCodesRes>
    {
    }

    /// <summary>
    /// Makes a group's merchant category codes those given; a code is in one group of a bank at most
    /// </summary>
    public class SaveGroupCodes<T, R> : TransformOperationBase<T, R>
        where T : SaveGroupCodesReq, new()
        where R : SaveGroupCodesRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            var group = GroupCategoryCodeDbHelper.GetBankGroup(requestParameter.GroupId);
            // A missing list becomes empty and repeated ids are dropped: [5, 5, 7] becomes [5, 7].
            var categoryCodeIds = (requestParameter.CategoryCodeIds ?? new List<long>()).Distinct().ToArray();
            // Each id is looked up as an int; a single unknown id, or an unknown group, fails the
            // whole request before anything is written.
            if (group == null || categoryCodeIds.Any(id => MerchantCategoryCodeDBHelper.GetMerchantCategoryCode((int)id) == null))
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }
            // Asks which of these ids already sit in another group of the same bank, leaving this
            // group out; a single hit rejects the request with the message below.
            if (GroupCategoryCodeDbHelper.GetCategoryCodesInOtherGroups(group.BankId, group.Id, categoryCodeIds).Any())
            {
                throw new SOLRANEXBusinessException("This category code is already in another group of this bank!");
            }
            // Runs only after every check has passed; the helper's writes commit together, or roll
            // back if it throws.
            using (var scope = new TransactionScope(TransactionScopeOption.Required))
            {
                GroupCategoryCodeDbHelper.SaveGroupCategoryCodes(group, categoryCodeIds);
                scope.Complete();
            }
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
