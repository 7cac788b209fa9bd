using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class TerminalMerchantBatchDBHelper
    {
        public static TerminalMerchantBatch GetTerminalMerchantBatch(long id)
        {
            return DataAccess.QueryFirst<TerminalMerchantBatch>("SELECT * FROM \"TerminalMerchantBatch\" WHERE \"Id\" = @id", new { id });
        }

    }
}
