/*
 * Request to save one app version, carried whole in AppVersion.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.AppVersionMessages
{
    public class SaveAppVersionReq : TransformRequestBase
    {
        public ApplicationVersion AppVersion { get; set; }
    }
}
