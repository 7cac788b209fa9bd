/*
 * Response with a Message string and an OpertionSuccess flag, which defaults to false when never
 * set.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.UserMessages
{
    public class CheckForgotPasswordOtpRes : TransformResponseBase
    {
        public string Message { get; set; }
        public bool OpertionSuccess { get; set; }
    }
}
