using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Without an OTP the user is sent one; with it a new password is sent to the user
    /// </summary>
    public class ForgotPasswordReq : PayLinkRequestBase
    {
        public string UserName { get; set; }
        public string MobileNumber { get; set; }
        public long? OtpCode { get; set; }
    }
}
