/*
 * Answers with every exception log that ExceptionLogDBHelper.GetAllExceptionLogs returns, without
 * reading the request, and marks the answer successful.
 */
using Common.Message.ExecptionLogMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.LogManagement
{
    /// <summary>
    /// All the exception logs, newest first
    /// </summary>
    public class FetchAllExceptionLog<T, R> : TransformOperationBase<T, R>
        where T : FetchAllExceptionLogReq, new()
        where R : FetchAllExceptionLogRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.Logs = ExceptionLogDBHelper.GetAllExceptionLogs();
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
