/*
 * Request that names, by GroupId, the group whose accounts are fetched.
 */
using Framework.Definitions.Transform;

namespace Common.Message.GroupCategoryCodeMessages
{
    public class FetchGroupAccountsReq : TransformRequestBase
    {
        public long GroupId { get; set; }
    }
}
