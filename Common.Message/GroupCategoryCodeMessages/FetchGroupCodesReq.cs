/*
 * Request that names, by GroupId, the group whose category codes are fetched.
 */
using Framework.Definitions.Transform;

namespace Common.Message.GroupCategoryCodeMessages
{
    public class FetchGroupCodesReq : TransformRequestBase
    {
        public long GroupId { get; set; }
    }
}
