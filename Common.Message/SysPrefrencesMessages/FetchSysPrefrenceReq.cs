/*
 * Requests the SystemPrefrence record, optionally scoped by a nullable BankId.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.SysPrefrencesMessages
{
    public class FetchSysPrefrenceReq : TransformRequestBase
    {
        public long? BankId { get; set; }
    }
}
