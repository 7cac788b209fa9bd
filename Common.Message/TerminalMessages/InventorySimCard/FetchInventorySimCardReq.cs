/*
 * Asks for one inventory SIM card by its int InventoryId, which defaults to zero if unset.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages.InventorySimCard
{
    public class FetchInventorySimCardReq : TransformRequestBase
    {
        public int InventoryId { get; set; }
    }
}
