/*
 * Request with old, new and confirm password strings. Unlike ResetPasswordReq, it carries no
 * UserId.
 */
using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.UserMessages
{
    public class UpdatePasswordReq : TransformRequestBase
    {
        public string OldPassword { get; set; }
        public string NewPassword { get; set; }
        public string ConfirmPassword { get; set; }
    }
}
