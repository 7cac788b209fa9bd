/*
 * Filters paper rolls by Location text and a nullable BankId that stays null when not filtering;
 * DisplayStart and DisplayLength default to zero.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class SearchInventoryPaperRollReq : TransformRequestBase
    {
        public string Location { get; set; }
        public long? BankId { get; set; }
        public int DisplayStart { get; set; }
        public int DisplayLength { get; set; }
    }
}
