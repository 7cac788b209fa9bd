using System.Collections.Generic;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.TerminalMessages;

namespace SOLRANEX.DBHelper
{
    public static class InventoryTerminalDBHelper
    {
        /// <summary>
        /// Whether another terminal in the inventory than the one of the id has the serial number
        /// </summary>
        public static bool CheckInventoryTerminalExist(int id, string serialNumber)
        {
            return DataAccess.QueryFirst<bool>("SELECT EXISTS (SELECT 1 FROM \"InventoryTerminal\" WHERE \"SerialNumber\" = @serialNumber AND \"Id\" <> @id AND NOT \"IsDeleted\")",
                new { id, serialNumber });
        }

        public static InventoryTerminal GetInventoryTerminal(int inventoryId)
        {
            return DataAccess.QueryFirst<InventoryTerminal>("SELECT * FROM \"InventoryTerminal\" WHERE \"Id\" = @inventoryId", new { inventoryId });
        }

        /// <summary>
        /// The inventory terminal deployed as the terminal node
        /// </summary>
        public static InventoryTerminal GetInventoryTerminalByNodeId(long terminalNodeId)
        {
            return DataAccess.QueryFirst<InventoryTerminal>("SELECT * FROM \"InventoryTerminal\" WHERE \"TerminalNodeId\" = @terminalNodeId AND NOT \"IsDeleted\"", new { terminalNodeId });
        }

        public static InventoryTerminal GetInventoryTerminalBySerialNumber(string serialNumber)
        {
            return DataAccess.QueryFirst<InventoryTerminal>("SELECT * FROM \"InventoryTerminal\" WHERE \"SerialNumber\" = @serialNumber AND NOT \"IsDeleted\"", new { serialNumber });
        }

        public static List<InventoryTerminal> GetInventoryTerminals()
        {
            return DataAccess.Query<InventoryTerminal>("SELECT * FROM \"InventoryTerminal\" WHERE NOT \"IsDeleted\" ORDER BY \"Id\"");
        }

        /// <summary>
        /// The terminals in stock that can be deployed, those of the merchant's bank where a merchant is given
        /// </summary>
        public static List<InventoryTerminal> GetTerminalsForDeploy(int? merchantRefId)
        {
            return DataAccess.Query<InventoryTerminal>("SELECT * FROM \"InventoryTerminal\" WHERE NOT \"IsDeleted\" AND \"StatusId\" = @stock AND \"TerminalNodeId\" IS NULL " +
                "AND (@merchantRefId::int IS NULL OR \"BankId\" = (SELECT \"BankId\" FROM \"Merchant\" WHERE \"MerchantRefId\" = @merchantRefId::int)) ORDER BY \"Id\"",
                new { stock = (int)InventoryItemStatus.Stock, merchantRefId });
        }

        /// <summary>
        /// Adds the terminal to the inventory, or updates it where it has an id
        /// </summary>
        public static void SaveInventoryTerminal(InventoryTerminal terminal)
        {
            DataAccess.Save(terminal, "Id", "TotalCount");
        }

        /// <summary>
        /// The inventory terminals of the serial number, bank, status and type asked (each may be left out), one page of them, each row carrying the count of all found
        /// </summary>
        public static List<InventoryTerminal> SearchInventoryTerminal(SearchInventoryTerminalReq request)
        {
            return DataAccess.Query<InventoryTerminal>(
                "SELECT *, count(*) OVER ()::int AS \"TotalCount\" FROM \"InventoryTerminal\" WHERE NOT \"IsDeleted\" " +
                "AND (@serial::text IS NULL OR \"SerialNumber\" ILIKE '%' || @serial::text || '%') AND (@bankId::bigint IS NULL OR \"BankId\" = @bankId::bigint) " +
                "AND (@statusId::int IS NULL OR \"StatusId\" = @statusId::int) AND (@typeId::int IS NULL OR \"TerminalTypeId\" = @typeId::int) " +
                "ORDER BY \"Id\" OFFSET @start LIMIT @length::int",
                new { serial = request.SerialNumber, bankId = request.BankId, statusId = request.StatusId, typeId = request.TerminalTypeId,
                    start = request.DisplayStart, length = request.DisplayLength > 0 ? request.DisplayLength : (int?)null });
        }
    }
}
