/*
 * Declares no fields; the response carries only what TransformResponseBase defines.
 */
using Framework.Definitions.Transform;

namespace Common.Message.SysPrefrencesMessages
{
    public class NPGLoginRes : TransformResponseBase
    {
    }
}
