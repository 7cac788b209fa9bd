/*
 * Response that lists the bank groups that FetchBankGroupsReq asked for.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System.Collections.Generic;

namespace Common.Message.GroupCategoryCodeMessages
{
    public class FetchBankGroupsRes : TransformResponseBase
    {
        public List<BankGroup> Groups { get; set; }
    }
}
