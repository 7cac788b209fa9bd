/*
 * Saves one InventoryTerminal record with an int UserId that defaults to zero if unset.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class SaveInventoryTerminalReq : TransformRequestBase
    {
        public InventoryTerminal InventoryTerminal { get; set; }
        public int UserId { get; set; }
    }
}
