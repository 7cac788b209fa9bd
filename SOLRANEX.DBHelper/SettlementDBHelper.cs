using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class SettlementDBHelper
    {
        /// <summary>
        /// Inserts the settlement, or updates the one with the given id; returns its id
        /// </summary>
        public static long SaveSettlement(Settlement settlement)
        {
            return settlement.Id = DataAccess.Save(settlement, "Id");
        }

        /// <summary>
        /// Marks the transactions of the terminal's batch that no settlement holds yet as settled by the settlement,
        /// through the host given
        /// </summary>
        public static void UpdateSettlementTransactions(int terminalNodeId, int merchantRefId, int batchId, int hostRefId, long settlementId)
        {
            DataAccess.Execute("UPDATE \"Transaction\" SET \"SettlementId\" = @settlementId, \"HostRefId\" = @hostRefId WHERE \"TerminalNodeId\" = @terminalNodeId " +
                "AND \"MerchantRefId\" = @merchantRefId AND \"BatchNo\" = @batchId AND \"SettlementId\" IS NULL", new { terminalNodeId, merchantRefId, batchId, hostRefId, settlementId });
        }
    }
}
