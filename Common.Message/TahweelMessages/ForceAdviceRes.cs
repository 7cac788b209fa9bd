/*
 * Declares no fields; the response carries only what TransformResponseBase defines.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TahweelMessages
{
    public class ForceAdviceRes : TransformResponseBase
    {
    }
}
