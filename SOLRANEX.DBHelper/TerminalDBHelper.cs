using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class TerminalDBHelper
    {
        public static List<Terminal> GetAllTerminalsByMerchantRefId(int merchantRefId)
        {
            return DataAccess.Query<Terminal>("SELECT * FROM \"Terminal\" WHERE \"MerchantRefId\" = @merchantRefId", new { merchantRefId });
        }

        public static Terminal GetTerminal(long nodeId)
        {
            return DataAccess.QueryFirst<Terminal>("SELECT * FROM \"Terminal\" WHERE \"NodeId\" = @nodeId", new { nodeId });
        }

        public static Terminal GetTerminalByTerminalId(string terminalId)
        {
            return DataAccess.QueryFirst<Terminal>("SELECT * FROM \"Terminal\" WHERE \"TerminalId\" = @terminalId", new { terminalId });
        }
    }
}
