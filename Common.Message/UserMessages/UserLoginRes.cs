/*
 * Response with a UserProfile and the same OTP fields as ForgotPasswordTrialsRes: HaveOTP,
 * VerificationMethod, and a VerificationCodeExpiryTime kept as a string.
 */
using Common.DbPropertyLayer;
using Framework.Definitions;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.UserMessages
{
    public class UserLoginRes : TransformResponseBase
    {
        public bool HaveOTP { get; set; }
        public UserProfile Profile { get; set; }
        public string VerificationCodeExpiryTime { get; set; }
        public string VerificationMethod { get; set; }
    }
}
