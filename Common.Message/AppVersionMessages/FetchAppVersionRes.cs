/*
 * Response carrying the single app version fetched, null unless set.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.AppVersionMessages
{
    public class FetchAppVersionRes : TransformResponseBase
    {
        public ApplicationVersion AppVersion { get; set; }
    }
}
