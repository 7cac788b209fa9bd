/*
 * Loads one application version by its id and returns it. An id that finds nothing raises an
 * InvalidRequest business error instead of returning an empty success.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.AppVersionMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.AppVersionManagement
{
    public class FetchAppVersion : FetchAppVersion<FetchAppVersionReq, FetchAppVersionRes>
    {
    }

    /// <summary>
    /// An application version of the terminals
    /// </summary>
    public class FetchAppVersion<T, R> : TransformOperationBase<T, R>
        where T : FetchAppVersionReq, new()
        where R : FetchAppVersionRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.AppVersion = ApplicationVersionsDBHelper.GetApplicationVersion(requestParameter.Id);
            // A null result ends the operation here, so Success is set only when a version was
            // found.
            if (responseParameter.AppVersion == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
