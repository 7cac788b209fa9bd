/*
 * Answer to a forgot-password request, with fields for both of its steps: the OTP that is sent and
 * the password that is sent.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    public class ForgotPasswordRes : PayLinkResponseBase
    {
        public bool HaveOTP { get; set; }
        public string VerificationMethod { get; set; }
        public string VerificationCodeExpiryTime { get; set; }
        public bool IsPasswordSent { get; set; }
    }
}
