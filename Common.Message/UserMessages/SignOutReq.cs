/*
 * Request carrying a single int UserId, which is 0 when unset.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.UserMessages
{
    public class SignOutReq : TransformRequestBase
    {
        public int UserId { get; set; }
    }
}
