/*
 * Response with no fields beyond its base type.
 */
using Framework.Definitions.Transform;

namespace Common.Message.GroupCategoryCodeMessages
{
    public class SaveGroupAccountsRes : TransformResponseBase
    {
    }
}
