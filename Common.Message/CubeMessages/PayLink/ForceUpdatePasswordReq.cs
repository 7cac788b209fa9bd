/*
 * Password change: the old password, the new one and its confirmation, all as strings.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    public class ForceUpdatePasswordReq : PayLinkRequestBase
    {
        public string OldPassword { get; set; }
        public string NewPassword { get; set; }
        public string ConfirmPassword { get; set; }
    }
}
