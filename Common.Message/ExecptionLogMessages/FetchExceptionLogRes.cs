/*
 * Response that carries the single exception log record that FetchExceptionLogReq asked for.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.ExecptionLogMessages
{
    public class FetchExceptionLogRes : TransformResponseBase
    {
        public ExceptionLog Log { get; set; }
    }
}
