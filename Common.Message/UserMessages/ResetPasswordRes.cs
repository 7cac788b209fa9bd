/*
 * Response with IsSendEmail and IsSendSMS flags, the same pair NotifyUserRes carries. Both default
 * to false.
 */
using Framework.Definitions;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.UserMessages
{
    public class ResetPasswordRes : TransformResponseBase
    {
        public bool IsSendEmail { get; set; }
        public bool IsSendSMS { get; set; }
    }
}
