/*
 * An empty transform request: only its type and TransformRequestBase's fields travel.
 */
using Framework.Definitions.Transform;

namespace Common.Message.CubeMessages
{
    public class ReloadCachinRequest : TransformRequestBase
    {
    }
}
