/*
 * Request that names, by its Id, the one exception log record to fetch.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.ExecptionLogMessages
{
    public class FetchExceptionLogReq : TransformRequestBase
    {
        public long Id { get; set; }
    }
}
