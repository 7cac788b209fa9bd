/*
 * Request carrying optional inventory terminal filters and the DisplayStart and DisplayLength
 * ints; unused nullable filters stay null and the two ints default to 0.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class SearchInventoryTerminalReq : TransformRequestBase
    {
        public string SerialNumber { get; set; }
        public long? BankId { get; set; }
        public int? StatusId { get; set; }
        public int? TerminalTypeId { get; set; }
        public int DisplayStart { get; set; }
        public int DisplayLength { get; set; }
    }
}
