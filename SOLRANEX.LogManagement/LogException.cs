using System;
using Common.Message.ExecptionLogMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;

namespace SOLRANEX.LogManagement
{
    public class LogException : LogException<LogExceptionReq, LogExceptionRes>
    {
    }

    /// <summary>
    /// Logs an exception that a client met, as the framework logs its own; answers the log's id
    /// </summary>
    public class LogException<T, R> : TransformOperationBase<T, R>
        where T : LogExceptionReq, new()
        where R : LogExceptionRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            var clientException = new Exception(requestParameter.Message) { Source = requestParameter.Source };
            responseParameter.LogId = LogManager.LogException(requestParameter.Message + Environment.NewLine + requestParameter.StackTrace, clientException, 0, clientIpAddress);
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
