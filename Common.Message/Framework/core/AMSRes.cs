/*
 * Response to AMSReq, with no fields beyond its base type.
 */
using Framework.Definitions;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.Framework.core
{
    public class AMSRes : TransformResponseBase
    {
    }
}
