/*
 * Returns InventoryItemsPaperRollHistory entries in InventoryPaperRollHistoryList, with a
 * TotalCount set apart from the list's length.
 */
using Common.DbPropertyLayer;
using Framework.Definitions;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class SearchInventoryPaperRollHistoryRes : TransformResponseBase
    {
        public List<InventoryItemsPaperRollHistory> InventoryPaperRollHistoryList { get; set; }
        public int TotalCount { get; set; }
    }
}
