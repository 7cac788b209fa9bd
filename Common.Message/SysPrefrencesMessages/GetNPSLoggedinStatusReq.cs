/*
 * Declares no fields; the request holds only what TransformRequestBase defines.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.SysPrefrencesMessages
{
    public class GetNPSLoggedinStatusReq : TransformRequestBase
    {
    }
}
