/*
 * YallaBill sign-in request: user name and password, with a flag telling whether the captcha was
 * valid.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.YallaBill;
using System;
using System.Collections.Generic;

namespace Common.Message.YallaBillMessages
{
    public class UserLoginReq : YallaBillRequestBase
    {
        public bool IsValidCaptcha { get; set; }
        public string Password { get; set; }
        public string UserName { get; set; }
    }
}
