/*
 * Looks up one exception log by the request's Id and returns it. The non-generic class binds the
 * generic operation to FetchExceptionLogReq and FetchExceptionLogRes.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.ExecptionLogMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.LogManagement
{
    public class FetchExceptionLog : FetchExceptionLog<FetchExceptionLogReq, FetchExceptionLogRes>
    {
    }

    /// <summary>
    /// One exception log, by the id an error ticket carries
    /// </summary>
    public class FetchExceptionLog<T, R> : TransformOperationBase<T, R>
        where T : FetchExceptionLogReq, new()
        where R : FetchExceptionLogRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.Log = ExceptionLogDBHelper.GetExceptionLog(requestParameter.Id);
            // An unknown id throws a business exception with InvalidRequest, so Success is set
            // only when a log was found.
            if (responseParameter.Log == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
