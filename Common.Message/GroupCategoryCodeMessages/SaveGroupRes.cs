/*
 * Transform response to a group save, carrying the record's long Id.
 */
using Framework.Definitions.Transform;

namespace Common.Message.GroupCategoryCodeMessages
{
    public class SaveGroupRes : TransformResponseBase
    {
        public long Id { get; set; }
    }
}
