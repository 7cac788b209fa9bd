/*
 * Response that gathers in one reply what FetchBankGroupsRes, FetchGroupCodesRes and
 * FetchGroupAccountsRes return separately: the group itself, its category codes and its accounts.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System.Collections.Generic;

namespace Common.Message.GroupCategoryCodeMessages
{
    public class FetchGroupDataRes : TransformResponseBase
    {
        public BankGroup Group { get; set; }
        public List<GroupCategoryCode> GroupCodes { get; set; }
        public List<GroupAccount> GroupAccounts { get; set; }
    }
}
