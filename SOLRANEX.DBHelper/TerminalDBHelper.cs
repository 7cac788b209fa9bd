using System;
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

        public static Terminal GetTerminalByTerminalId(decimal terminalId)
        {
            return DataAccess.QueryFirst<Terminal>("SELECT * FROM \"Terminal\" WHERE \"TerminalId\" = @terminalId", new { terminalId });
        }
        /// <summary>
        /// The merchant's first terminal
        /// </summary>
        public static Terminal GetOneDefaultTerminalByMerchantRefId(decimal merchantRefId)
        {
            return DataAccess.QueryFirst<Terminal>("SELECT * FROM \"Terminal\" WHERE \"MerchantRefId\" = @merchantRefId ORDER BY \"NodeId\" LIMIT 1", new { merchantRefId });
        }

    }
}
