/*
 * Lists history entries for paper roll InventoryPaperRollId; this id, DisplayStart and
 * DisplayLength are ints that default to zero if unset.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class SearchInventoryPaperRollHistoryReq : TransformRequestBase
    {
        public int InventoryPaperRollId { get; set; }
        public int DisplayStart { get; set; }
        public int DisplayLength { get; set; }
    }
}
