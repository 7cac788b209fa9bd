/*
 * Response that lists the category codes of the group named in FetchGroupCodesReq.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System.Collections.Generic;

namespace Common.Message.GroupCategoryCodeMessages
{
    public class FetchGroupCodesRes : TransformResponseBase
    {
        public List<GroupCategoryCode> GroupCodes { get; set; }
    }
}
