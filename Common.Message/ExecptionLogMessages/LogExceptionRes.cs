/*
 * Response that returns the id of the log record that LogExceptionReq created.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.ExecptionLogMessages
{
    public class LogExceptionRes : TransformResponseBase
    {
        public long LogId { get; set; }
    }
}
