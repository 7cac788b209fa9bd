/*
 * Response listing a bank's app versions; AppVersions stays null unless the handler fills it.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System.Collections.Generic;

namespace Common.Message.AppVersionMessages
{
    public class FetchAllAppVersionRes : TransformResponseBase
    {
        public List<ApplicationVersion> AppVersions { get; set; }
    }
}
