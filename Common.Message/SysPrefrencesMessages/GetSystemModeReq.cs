/*
 * Asks for the system mode with a nullable BankId and two flags, GetAllBanksSettlementMode and
 * IsWindowsServices, both false unless set.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.SysPrefrencesMessages
{
    public class GetSystemModeReq : TransformRequestBase
    {
        public long? BankId { get; set; }
        public bool GetAllBanksSettlementMode { get; set; }
        public bool IsWindowsServices { get; set; }
    }
}
