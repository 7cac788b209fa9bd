/*
 * Sets the system mode to SystemModeValue for a nullable BankId; UpdateSystemModeExternalReq
 * builds on these two fields.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.SysPrefrencesMessages
{
    public class UpdateSystemModeReq : TransformRequestBase
    {
        public long? BankId { get; set; }
        public bool SystemModeValue { get; set; }
    }
}
