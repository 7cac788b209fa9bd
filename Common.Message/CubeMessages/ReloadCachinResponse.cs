/*
 * An empty transform response: only TransformResponseBase's fields carry its result.
 */
using Framework.Definitions.Transform;

namespace Common.Message.CubeMessages
{
    public class ReloadCachinResponse : TransformResponseBase
    {
    }
}
