using System.Collections.Generic;
using Common.DbPropertyLayer;
using Common.Message.TerminalMessages;

namespace SOLRANEX.DBHelper
{
    public static class InventoryItems_PaperRollHistoryDBHelper
    {
        /// <summary>
        /// Deletes the history of the paper rolls' stock (the first argument is not used)
        /// </summary>
        public static void DeleteByInventoryPaperRollId(int unused, int inventoryPaperRollId)
        {
            DataAccess.Execute("DELETE FROM \"InventoryItemsPaperRollHistory\" WHERE \"Inventory_PaperRoll_Id\" = @inventoryPaperRollId", new { inventoryPaperRollId });
        }

        public static void SaveInventoryItems_PaperRollHistory(InventoryItemsPaperRollHistory history)
        {
            DataAccess.Insert(history, "Id");
        }

        /// <summary>
        /// The history of the paper rolls' stock with the names of its users, newest first, one page of it, each row carrying the count of all
        /// </summary>
        public static List<InventoryItemsPaperRollHistory> SearchInventoryPaperRollHistory(SearchInventoryPaperRollHistoryReq request)
        {
            return DataAccess.Query<InventoryItemsPaperRollHistory>(
                "SELECT h.*, u.\"UserName\", count(*) OVER ()::int AS \"TotalCount\" FROM \"InventoryItemsPaperRollHistory\" h LEFT JOIN \"UserProfile\" u ON u.\"UserId\" = h.\"UserId\" " +
                "WHERE h.\"Inventory_PaperRoll_Id\" = @inventoryPaperRollId ORDER BY h.\"ActionDate\" DESC, h.\"Id\" DESC OFFSET @start LIMIT @length::int",
                new { inventoryPaperRollId = request.InventoryPaperRollId, start = request.DisplayStart, length = request.DisplayLength > 0 ? request.DisplayLength : (int?)null });
        }
    }
}
