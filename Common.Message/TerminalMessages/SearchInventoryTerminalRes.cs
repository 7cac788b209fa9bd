/*
 * Response pairing a list of InventoryTerminal rows with a TotalCount; the list starts null and
 * the count starts at 0.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class SearchInventoryTerminalRes : TransformResponseBase
    {
        public List<InventoryTerminal> InventoryTerminals { get; set; }
        public int TotalCount { get; set; }
    }
}
