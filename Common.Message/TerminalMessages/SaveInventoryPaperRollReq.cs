/*
 * Saves an InventoryPaperRoll along with an int AddedDeductedQty, a TrxType string and a
 * HistoryReason text; UserId is nullable.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class SaveInventoryPaperRollReq : TransformRequestBase
    {
        public int AddedDeductedQty { get; set; }
        public string HistoryReason { get; set; }
        public InventoryPaperRoll InventPaperRoll { get; set; }
        public string TrxType { get; set; }
        public int? UserId { get; set; }
    }
}
