/*
 * Response to saving an app version, returning the record's int Id.
 */
using Framework.Definitions.Transform;

namespace Common.Message.AppVersionMessages
{
    public class SaveAppVersionRes : TransformResponseBase
    {
        public int Id { get; set; }
    }
}
