/*
 * Response that lists the exception log records as the database-layer ExceptionLog type.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.ExecptionLogMessages
{
    public class FetchAllExceptionLogRes : TransformResponseBase
    {
        public List<ExceptionLog> Logs { get; set; }
    }
}
