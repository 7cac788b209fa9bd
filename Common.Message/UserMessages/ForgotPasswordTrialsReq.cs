/*
 * Request with a user name, a mobile number and DateTimeCreated. The time is a string, so its type
 * enforces no date format.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.UserMessages
{
    public class ForgotPasswordTrialsReq : TransformRequestBase
    {
        public string DateTimeCreated { get; set; }
        public string UserMobileNumber { get; set; }
        public string UserName { get; set; }
    }
}
