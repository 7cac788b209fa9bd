/*
 * Second sign-in step: the user name and password again, with the one-time verification code and
 * the HaveOTP flag.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.YallaBill;
using System;
using System.Collections.Generic;

namespace Common.Message.YallaBillMessages
{
    public class ValidateOtpReq : YallaBillRequestBase
    {
        public bool HaveOTP { get; set; }
        public string Password { get; set; }
        public string UserName { get; set; }
        public string VerificationCode { get; set; }
    }
}
