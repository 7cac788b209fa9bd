/*
 * Request with a user name and password plus an IsValidCaptcha flag set by the sender, which
 * defaults to false.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.UserMessages
{
    public class UserLoginReq : TransformRequestBase
    {
        public bool IsValidCaptcha { get; set; }
        public string Password { get; set; }
        public string UserName { get; set; }
    }
}
