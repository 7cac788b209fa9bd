/*
 * Extends RegisterUserReq with an HMac string and a TxnDateTime string, keeping every inherited
 * field.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.UserMessages
{
    public class RegisterUserExternalReq : RegisterUserReq
    {
        public string HMac { get; set; }
        public string TxnDateTime { get; set; }
    }
}
