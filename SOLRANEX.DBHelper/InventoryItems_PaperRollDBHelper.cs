using System.Collections.Generic;
using Common.DbPropertyLayer;
using Common.Message.TerminalMessages;

namespace SOLRANEX.DBHelper
{
    public static class InventoryItems_PaperRollDBHelper
    {
        public static List<InventoryPaperRoll> GetAllInventoryItems_PaperRolls()
        {
            return DataAccess.Query<InventoryPaperRoll>("SELECT * FROM \"InventoryPaperRoll\" WHERE NOT \"IsDeleted\" ORDER BY \"Id\"");
        }

        public static InventoryPaperRoll GetInventoryItems_PaperRoll(int inventoryId)
        {
            return DataAccess.QueryFirst<InventoryPaperRoll>("SELECT * FROM \"InventoryPaperRoll\" WHERE \"Id\" = @inventoryId", new { inventoryId });
        }

        /// <summary>
        /// Adds the paper rolls' stock, or updates it where it has an id; returns its id
        /// </summary>
        public static long SaveInventoryItems_PaperRoll(InventoryPaperRoll paperRoll)
        {
            return DataAccess.Save(paperRoll, "Id", "TotalCount");
        }

        /// <summary>
        /// The paper rolls' stocks of the location and bank asked (each may be left out), one page of them, each row carrying the count of all found
        /// </summary>
        public static List<InventoryPaperRoll> SearchInventoryPaperRoll(SearchInventoryPaperRollReq request)
        {
            return DataAccess.Query<InventoryPaperRoll>(
                "SELECT *, count(*) OVER ()::int AS \"TotalCount\" FROM \"InventoryPaperRoll\" WHERE NOT \"IsDeleted\" " +
                "AND (@location::text IS NULL OR \"Location\" ILIKE '%' || @location::text || '%') AND (@bankId::bigint IS NULL OR \"BankId\" = @bankId::bigint) " +
                "ORDER BY \"Id\" OFFSET @start LIMIT @length::int",
                new { location = request.Location, bankId = request.BankId, start = request.DisplayStart, length = request.DisplayLength > 0 ? request.DisplayLength : (int?)null });
        }
    }
}
