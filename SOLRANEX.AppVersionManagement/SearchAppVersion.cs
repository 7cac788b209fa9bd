using System.Linq;
using Common.Message.AppVersionMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.AppVersionManagement
{
    public class SearchAppVersion : SearchAppVersion<SearchAppVersionReq, SearchAppVersionRes>
    {
    }

    /// <summary>
    /// The application versions of the bank, terminal type and number asked (each may be left out), one page of them with the count of all found
    /// </summary>
    public class SearchAppVersion<T, R> : TransformOperationBase<T, R>
        where T : SearchAppVersionReq, new()
        where R : SearchAppVersionRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.AppVersions = ApplicationVersionsDBHelper.SearchApplicationVersions(requestParameter);
            responseParameter.TotalCount = responseParameter.AppVersions.Count > 0 ? responseParameter.AppVersions.First().TotalCount : 0;
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
