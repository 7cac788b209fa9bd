/*
 * Request for a single app version, chosen by its int Id.
 */
using Framework.Definitions.Transform;

namespace Common.Message.AppVersionMessages
{
    public class FetchAppVersionReq : TransformRequestBase
    {
        public int Id { get; set; }
    }
}
