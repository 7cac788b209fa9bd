/*
 * Extends UpdateSystemModeReq, inheriting BankId and SystemModeValue, and adds HMac and
 * TxnDateTime as plain strings.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.SysPrefrencesMessages
{
    public class UpdateSystemModeExternalReq : UpdateSystemModeReq
    {
        public string HMac { get; set; }
        public string TxnDateTime { get; set; }
    }
}
