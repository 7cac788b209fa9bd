/*
 * Returns InventorySIMCard records in InventorySimCards with a TotalCount set apart from the list,
 * so the two need not agree.
 */
using Common.DbPropertyLayer;
using Framework.Definitions;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages.InventorySimCard
{
    public class SearchInventorySimCardRes : TransformResponseBase
    {
        public List<InventorySIMCard> InventorySimCards { get; set; }
        public int TotalCount { get; set; }
    }
}
