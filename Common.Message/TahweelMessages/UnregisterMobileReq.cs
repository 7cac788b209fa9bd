/*
 * Names a MobileNumber to unregister, with a nullable BankId and a TahweelSchemeId int that
 * defaults to zero if not set.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TahweelMessages
{
    public class UnregisterMobileReq : TransformRequestBase
    {
        public long? BankId { get; set; }
        public string MobileNumber { get; set; }
        public int TahweelSchemeId { get; set; }
    }
}
