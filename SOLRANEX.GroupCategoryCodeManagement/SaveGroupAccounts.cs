/*
 * Checks a group and its list of accounts, then passes both to
 * GroupCategoryCodeDbHelper.SaveGroupAccounts inside a transaction.
 */
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.GroupCategoryCodeMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.GroupCategoryCodeManagement
{
    public class SaveGroupAccounts : SaveGroupAccounts<SaveGroupAccountsReq, SaveGroupAccountsRes>
    {
    }

    /// <summary>
    /// Makes a group's accounts those given
    /// </summary>
    public class SaveGroupAccounts<T, R> : TransformOperationBase<T, R>
        where T : SaveGroupAccountsReq, new()
        where R : SaveGroupAccountsRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // A missing list is passed on as an empty one rather than failing.
            var groupAccounts = requestParameter.GroupAccounts ?? new List<GroupAccount>();
            // Fails if the group is unknown or any entry is null or has an empty or
            // whitespace-only account number; nothing is written in that case.
            if (GroupCategoryCodeDbHelper.GetBankGroup(requestParameter.GroupId) == null || groupAccounts.Any(a => a == null || string.IsNullOrWhiteSpace(a.AccountNumber)))
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }
            // Required joins any ambient transaction; the helper's writes commit only if it
            // returns and Complete is reached, and otherwise they roll back.
            using (var scope = new TransactionScope(TransactionScopeOption.Required))
            {
                GroupCategoryCodeDbHelper.SaveGroupAccounts(requestParameter.GroupId, groupAccounts);
                scope.Complete();
            }
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
