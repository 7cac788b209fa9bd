using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class TerminalMerchantDBHelper
    {
        public static List<TerminalMerchant> GetTerminalMerchantByNodeId(long nodeId)
        {
            return DataAccess.Query<TerminalMerchant>("SELECT * FROM \"TerminalMerchant\" WHERE \"TerminalNodeId\" = @nodeId", new { nodeId });
        }
    }
}
