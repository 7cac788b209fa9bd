/*
 * Response that lists the accounts of the group named in FetchGroupAccountsReq.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System.Collections.Generic;

namespace Common.Message.GroupCategoryCodeMessages
{
    public class FetchGroupAccountsRes : TransformResponseBase
    {
        public List<GroupAccount> GroupAccounts { get; set; }
    }
}
