/*
 * Saves a paper-roll inventory record and then records what happened to it. A record flagged as
 * deleted has its history removed, and the method returns early. Otherwise one history row is
 * written with the quantity change, a reason, a transaction type and the user, linked to the id
 * the save returns. The save always runs before the history step, so the history row can use that
 * id.
 */
using Common.DbPropertyLayer;
using Common.Message.TerminalMessages;
using Framework.Core;
using SOLRANEX.DBHelper;
using System;

namespace SOLRANEX.TerminalManagement
{
    public class SaveInventoryPaperRoll : SaveInventoryPaperRoll<SaveInventoryPaperRollReq, SaveInventoryPaperRollRes>
    {
    }
    public class SaveInventoryPaperRoll<T, R> : TransformOperationBase<T, R>
       where T : SaveInventoryPaperRollReq, new()
       where R : SaveInventoryPaperRollRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // The returned id, not the request's Id, links the history row, because a request Id
            // of zero or less is treated below as a new record.
            var id = InventoryItems_PaperRollDBHelper.SaveInventoryItems_PaperRoll(requestParameter.InventPaperRoll);

            if (requestParameter.InventPaperRoll.IsDeleted)
            {
                InventoryItems_PaperRollHistoryDBHelper.DeleteByInventoryPaperRollId(0, requestParameter.InventPaperRoll.Id);
                responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
                return;
            }

            // A non-blank HistoryReason wins and leaves TrxType exactly as sent, even if it is
            // blank. Otherwise a positive Id gives reason "Edit", and zero or less gives "Add"; a
            // blank TrxType then falls back to that same word.
            var reason = "";
            var trxType = requestParameter.TrxType;
            if (!string.IsNullOrWhiteSpace(requestParameter.HistoryReason))
            {
                reason = requestParameter.HistoryReason;
            }
            else
            {
                if (requestParameter.InventPaperRoll.Id > 0)
                {
                    reason = "Edit";
                    trxType = !string.IsNullOrWhiteSpace(trxType) ? trxType : "Edit";
                }
                else
                {
                    reason = "Add";
                    trxType = !string.IsNullOrWhiteSpace(trxType) ? trxType : "Add";
                }
            }
            // Qty is the added or deducted amount from the request, not the stored total, and both
            // id and UserId are narrowed to int.
            var paramHistory = new InventoryItemsPaperRollHistory()
            {
                Inventory_PaperRoll_Id = (int)id,
                Qty = requestParameter.AddedDeductedQty,
                Reason = reason,
                ActionDate = DateTime.Now,
                TrxType = trxType,
                UserId = (int)requestParameter.UserId
            };

            InventoryItems_PaperRollHistoryDBHelper.SaveInventoryItems_PaperRollHistory(paramHistory);

            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
        }
    }
}
