/*
 * Returns every application version stored for the requested bank id, with no paging or further
 * filtering.
 */
using Common.Message.AppVersionMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.AppVersionManagement
{
    public class FetchAllAppVersion : FetchAllAppVersion<FetchAllAppVersionReq, FetchAllAppVersionRes>
    {
    }

    /// <summary>
    /// The bank's application versions, as the bulk terminal upload reads them
    /// </summary>
    public class FetchAllAppVersion<T, R> : TransformOperationBase<T, R>
        where T : FetchAllAppVersionReq, new()
        where R : FetchAllAppVersionRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // BankId is passed straight to the helper, so the helper's query alone decides which
            // versions come back.
            responseParameter.AppVersions = ApplicationVersionsDBHelper.GetAllApplicationVersionsByBank(requestParameter.BankId);
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
