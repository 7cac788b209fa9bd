/*
 * Request for communication logs; it adds no fields to its base.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.CommnuicationLogMessages
{
    public class SearchCommunicationLogReq : TransformRequestBase
    {
    }
}
