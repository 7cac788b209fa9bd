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
    }
}
