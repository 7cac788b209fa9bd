using System.Collections.Generic;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.TerminalMessages.InventorySimCard;

namespace SOLRANEX.DBHelper
{
    public static class InventorySIMCardDBHelper
    {
        public static List<InventorySIMCard> GetAllInventorySIMCards()
        {
            return DataAccess.Query<InventorySIMCard>("SELECT * FROM \"InventorySIMCard\" WHERE NOT \"IsDeleted\" ORDER BY \"Id\"");
        }

        public static InventorySIMCard GetInventorySIMCard(int inventoryId)
        {
            return DataAccess.QueryFirst<InventorySIMCard>("SELECT * FROM \"InventorySIMCard\" WHERE \"Id\" = @inventoryId", new { inventoryId });
        }

        /// <summary>
        /// The SIM cards deployed in the terminal node
        /// </summary>
        public static List<InventorySIMCard> GetInventorySIMCardByNodeId(long nodeId)
        {
            return DataAccess.Query<InventorySIMCard>("SELECT * FROM \"InventorySIMCard\" WHERE \"TerminalNodeId\" = @nodeId AND NOT \"IsDeleted\"", new { nodeId });
        }

        /// <summary>
        /// Adds the SIM card to the inventory, or updates it where it has an id
        /// </summary>
        public static void SaveInventorySIMCard(InventorySIMCard simCard)
        {
            DataAccess.Save(simCard, "Id", "StatusName", "TerminalId", "TotalCount");
        }

        /// <summary>
        /// The SIM cards of the serial number, operator, bank and status asked (each may be left out) with their status's name and
        /// the terminal id they are deployed in, one page of them, each row carrying the count of all found
        /// </summary>
        public static List<InventorySIMCard> SearchInventorySimCard(SearchInventorySimCardReq request)
        {
            var simCards = DataAccess.Query<InventorySIMCard>(
                "SELECT s.*, t.\"TerminalId\", count(*) OVER ()::int AS \"TotalCount\" FROM \"InventorySIMCard\" s LEFT JOIN \"Terminal\" t ON t.\"NodeId\" = s.\"TerminalNodeId\" " +
                "WHERE NOT s.\"IsDeleted\" AND (@serial::text IS NULL OR s.\"SerialNumber\" ILIKE '%' || @serial::text || '%') " +
                "AND (@simOperator::text IS NULL OR s.\"Operator\" ILIKE '%' || @simOperator::text || '%') AND (@bankId::bigint IS NULL OR s.\"BankId\" = @bankId::bigint) " +
                "AND (@statusId::int IS NULL OR s.\"StatusId\" = @statusId::int) ORDER BY s.\"Id\" OFFSET @start LIMIT @length::int",
                new { serial = request.SerialNumber, simOperator = request.Operator, bankId = request.BankId, statusId = request.StatusId,
                    start = request.DisplayStart, length = request.DisplayLength > 0 ? request.DisplayLength : (int?)null });
            simCards.ForEach(s => s.StatusName = ((InventoryItemStatusType)s.StatusId).ToString());
            return simCards;
        }
    }
}
