/*
 * Request that carries a group id and the list of group account records to save for that group.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System.Collections.Generic;

namespace Common.Message.GroupCategoryCodeMessages
{
    public class SaveGroupAccountsReq : TransformRequestBase
    {
        public long GroupId { get; set; }
        public List<GroupAccount> GroupAccounts { get; set; }
    }
}
