/*
 * Request for all exception logs, with no fields beyond its base type.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.ExecptionLogMessages
{
    public class FetchAllExceptionLogReq : TransformRequestBase
    {
    }
}
