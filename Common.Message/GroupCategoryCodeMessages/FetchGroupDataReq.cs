/*
 * Request that names, by GroupId, the group whose full data is fetched.
 */
using Framework.Definitions.Transform;

namespace Common.Message.GroupCategoryCodeMessages
{
    public class FetchGroupDataReq : TransformRequestBase
    {
        public long GroupId { get; set; }
    }
}
