using System.Collections.Generic;
using Common.DbPropertyLayer;
using Common.Message.TerminalMessages;

namespace SOLRANEX.DBHelper
{
    public static class InventoryTerminalHistoryDBHelper
    {
        /// <summary>
        /// The history of the inventory terminal
        /// </summary>
        public static List<InventoryTerminalHistory> GetAllInventoryTerminal_Histories(int inventoryId)
        {
            return DataAccess.Query<InventoryTerminalHistory>("SELECT * FROM \"InventoryTerminalHistory\" WHERE \"InventoryId\" = @inventoryId ORDER BY \"Id\"", new { inventoryId });
        }

        public static void SaveInventoryTerminal_History(InventoryTerminalHistory history)
        {
            DataAccess.Insert(history, "Id");
        }

        /// <summary>
        /// The history of the inventory terminal with the names of its users, newest first, one page of it, each row carrying the count of all
        /// </summary>
        public static List<InventoryTerminalHistory> SearchInventoryTerminalHistory(SearchInventoryTerminalHistoryReq request)
        {
            return DataAccess.Query<InventoryTerminalHistory>(
                "SELECT h.*, u.\"UserName\", count(*) OVER ()::int AS \"TotalCount\" FROM \"InventoryTerminalHistory\" h LEFT JOIN \"UserProfile\" u ON u.\"UserId\" = h.\"UserId\" " +
                "WHERE h.\"InventoryId\" = @inventoryId ORDER BY h.\"ActionDate\" DESC, h.\"Id\" DESC OFFSET @start LIMIT @length::int",
                new { inventoryId = request.InventoryId, start = request.DisplayStart, length = request.DisplayLength > 0 ? request.DisplayLength : (int?)null });
        }

        public static void DeleteObject(InventoryTerminalHistory history)
        {
            DataAccess.Execute("DELETE FROM \"InventoryTerminalHistory\" WHERE \"Id\" = @Id", new { history.Id });
        }
    }
}
