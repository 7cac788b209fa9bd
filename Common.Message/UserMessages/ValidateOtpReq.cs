/*
 * Request repeating the user name and password with a VerificationCode string and a HaveOTP flag.
 * Held as a string, the code keeps any leading zeros, unlike the long OtpCode.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.UserMessages
{
    public class ValidateOtpReq : TransformRequestBase
    {
        public bool HaveOTP { get; set; }
        public string Password { get; set; }
        public string UserName { get; set; }
        public string VerificationCode { get; set; }
    }
}
