using System;
using Common.Message.TerminalMessages;
using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class TerminalMerchantDBHelper
    {
        /// <summary>
        /// The terminal's merchants, each with the merchant's name and PayLink flag and its branch's name
        /// </summary>
        public static List<TerminalMerchantDetails> GetTerminalMerchantByNodeId(long nodeId)
        {
            return DataAccess.Query<TerminalMerchantDetails>("SELECT tm.\"Id\", tm.\"NodeId\", tm.\"MerchantRefId\", tm.\"MerchantBranchId\", tm.\"IsPrimary\", " +
                "m.\"MerchantName\", m.\"IsPayLink\", b.\"Name\" AS \"BranchName\" FROM \"TerminalMerchant\" tm LEFT JOIN \"Merchant\" m ON m.\"MerchantRefId\" = tm.\"MerchantRefId\" " +
                "LEFT JOIN \"MerchantBranch\" b ON b.\"Id\" = tm.\"MerchantBranchId\" WHERE tm.\"NodeId\" = @nodeId ORDER BY tm.\"Id\"", new { nodeId });
        }

        public static TerminalMerchant GetTerminalMerchantByNodeId(long nodeId, int merchantRefId)
        {
            return DataAccess.QueryFirst<TerminalMerchant>("SELECT * FROM \"TerminalMerchant\" WHERE \"NodeId\" = @nodeId AND \"MerchantRefId\" = @merchantRefId", new { nodeId, merchantRefId });
        }
        /// <summary>
        /// Whether terminals are still assigned to the merchant
        /// </summary>
        public static bool CheckTerminalsBeforDeleteMerchant(int merchantRefId)
        {
            return DataAccess.QueryFirst<bool>("SELECT EXISTS (SELECT 1 FROM \"TerminalMerchant\" WHERE \"MerchantRefId\" = @merchantRefId)", new { merchantRefId });
        }

        public static void DeleteTerminalMerchantRecords(int merchantRefId)
        {
            DataAccess.Execute("DELETE FROM \"TerminalMerchant\" WHERE \"MerchantRefId\" = @merchantRefId", new { merchantRefId });
        }
        /// <summary>
        /// Whether the terminal (by its terminal id) is one of the master merchant's (by its merchant id) in the bank
        /// </summary>
        public static bool MomoPayValidateMerchantWithMasterMerchant(long masterMerchantId, long terminalId, long bankId)
        {
            return DataAccess.QueryFirst<bool>("SELECT EXISTS (SELECT 1 FROM \"TerminalMerchant\" tm JOIN \"Terminal\" t ON t.\"NodeId\" = tm.\"NodeId\" " +
                "JOIN \"Merchant\" m ON m.\"MerchantRefId\" = tm.\"MerchantRefId\" WHERE t.\"TerminalId\" = @terminalId AND m.\"MerchantId\" = @masterMerchantId AND m.\"BankId\" = @bankId)",
                new { masterMerchantId, terminalId, bankId });
        }

    }
}
