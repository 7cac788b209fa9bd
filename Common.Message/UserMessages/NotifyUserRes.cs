/*
 * Response with two flags, IsSendEmail and IsSendSMS, the same pair ResetPasswordRes carries. Each
 * is false unless set.
 */
using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.UserMessages
{
    public class NotifyUserRes : TransformResponseBase
    {
        public bool IsSendEmail { get; set; }
        public bool IsSendSMS { get; set; }
    }
}
