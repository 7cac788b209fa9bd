/*
 * Request that carries a group id and the ids of the category codes to save for that group.
 */
using Framework.Definitions.Transform;
using System.Collections.Generic;

namespace Common.Message.GroupCategoryCodeMessages
{
    public class SaveGroupCodesReq : TransformRequestBase
    {
        public long GroupId { get; set; }
        public List<long> CategoryCodeIds { get; set; }
    }
}
