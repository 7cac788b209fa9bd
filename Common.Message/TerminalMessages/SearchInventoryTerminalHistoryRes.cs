/*
 * Carries InventoryTerminalHistory rows together with a TotalCount that is set independently of
 * the list's own Count.
 */
using Common.DbPropertyLayer;
using Framework.Definitions;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class SearchInventoryTerminalHistoryRes : TransformResponseBase
    {
        public List<InventoryTerminalHistory> InventoryTerminalHistory { get; set; }
        public int TotalCount { get; set; }
    }
}
