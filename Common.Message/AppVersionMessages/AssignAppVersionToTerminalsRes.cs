/*
 * Response to assigning an app version; it adds no fields to its base.
 */
using Framework.Definitions.Transform;

namespace Common.Message.AppVersionMessages
{
    public class AssignAppVersionToTerminalsRes : TransformResponseBase
    {
    }
}
