/*
 * Request with a UserId, new and confirm password strings, and a NotificationMethod.
 * NotificationMethod is nullable here but a plain int in RegisterUserReq.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.UserMessages
{
    public class ResetPasswordReq : TransformRequestBase
    {
        public string ConfirmPassword { get; set; }
        public string NewPassword { get; set; }
        public int? NotificationMethod { get; set; }
        public int UserId { get; set; }
    }
}
