/*
 * YallaBill sign-in answer: the user's profile and, where a one-time code is needed, how it is
 * sent and when it expires.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.YallaBill;
using System;
using System.Collections.Generic;

namespace Common.Message.YallaBillMessages
{
    public class UserLoginRes : YallaBillResponseBase
    {
        public bool HaveOTP { get; set; }
        public UserProfile Profile { get; set; }
        public string VerificationCodeExpiryTime { get; set; }
        public string VerificationMethod { get; set; }
    }
}
