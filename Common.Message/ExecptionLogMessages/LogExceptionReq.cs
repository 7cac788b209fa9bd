/*
 * Request that carries an exception's message, source and stack trace as plain text to be stored
 * as a log record.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.ExecptionLogMessages
{
    public class LogExceptionReq : TransformRequestBase
    {
        public string Message { get; set; }
        public string Source { get; set; }
        public string StackTrace { get; set; }
    }
}
