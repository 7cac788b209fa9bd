/*
 * Password reset request: a reference id with the new password and its confirmation, which nothing
 * here compares.
 */
using System;
using System.Collections.Generic;
using Common.Message.CubeMessages.PayLink;

namespace Common.Message.MoMoPayManagement
{
    public class MoMoPayDoResetPasswordReq : PayLinkRequestBase
    {
        public string ReferenceId { get; set; }
        public string NewPassword { get; set; }
        public string ConfirmPassword { get; set; }
    }
}
