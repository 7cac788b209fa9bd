/*
 * Response with HaveOTP and OprationSuccess flags plus verification method and expiry strings. The
 * expiry is text rather than a DateTime, so its type fixes no format.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.UserMessages
{
    public class ForgotPasswordTrialsRes : TransformResponseBase
    {
        public bool HaveOTP { get; set; }
        public bool OprationSuccess { get; set; }
        public string VerificationCodeExpiryTime { get; set; }
        public string VerificationMethod { get; set; }
    }
}
