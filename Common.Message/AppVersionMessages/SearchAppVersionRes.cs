/*
 * Search result of app versions with their bank names, plus a separate TotalCount.
 */
using Framework.Definitions.Transform;
using System.Collections.Generic;

namespace Common.Message.AppVersionMessages
{
    public class SearchAppVersionRes : TransformResponseBase
    {
        public List<AppVersionDetails> AppVersions { get; set; }
        public int TotalCount { get; set; }
    }
}
