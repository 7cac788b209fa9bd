using System.Collections.Generic;
using System;
using Common.Message.TransactionMessages;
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
        public static List<SearchSettlementResult> SearchSettlement(SearchSettlementReq requestParameter)
        {
            return DataAccess.Query<SearchSettlementResult>("SELECT *, COUNT(*) OVER () AS \"TotalCount\" FROM \"Settlement\" WHERE (@MerchantRefId::int IS NULL OR \"MerchantRefId\" = @MerchantRefId::int) " +
                "AND (@TerminalId::int IS NULL OR \"TerminalNodeId\" = @TerminalId::int) ORDER BY \"Date\" DESC", new { requestParameter.MerchantRefId, requestParameter.TerminalId });
        }

    }
}
