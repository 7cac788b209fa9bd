/*
 * Request pairing an int UserId with a Status held as a long.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.UserMessages
{
    public class ActivateUserReq : TransformRequestBase
    {
        public long Status { get; set; }
        public int UserId { get; set; }
    }
}
