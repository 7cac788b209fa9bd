/*
 * Request pairing a UserName with an OtpCode held as a long, so any leading zeros in the code are
 * not kept.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.UserMessages
{
    public class CheckForgotPasswordOtpReq : TransformRequestBase
    {
        public long OtpCode { get; set; }
        public string UserName { get; set; }
    }
}
