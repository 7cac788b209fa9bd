/*
 * Lists history entries for inventory item InventoryId; it, DisplayStart and DisplayLength are
 * ints defaulting to zero, with no nullable filter.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class SearchInventoryTerminalHistoryReq : TransformRequestBase
    {
        public int InventoryId { get; set; }
        public int DisplayStart { get; set; }
        public int DisplayLength { get; set; }
    }
}
