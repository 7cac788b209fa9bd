/*
 * Lists terminals with three filters, AppVersionId, BankId and IsHardware; each is nullable, so
 * null leaves that filter unset.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class FetchAllTerminalReq : TransformRequestBase
    {
        public int? AppVersionId { get; set; }
        public long? BankId { get; set; }
        public bool? IsHardware { get; set; }
    }
}
