using Common.Message.Framework.core;
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class ShadowBalanceDBHelper
    {
        public static UpdateShadowBalance UpdateShadowBalance(ShadowBalanceReq requestParameter)
        {
            throw new NotImplementedException(); // GAP
        }
        /// <summary>
        /// Whether a merchant (of the bank, where one is given) has transactions running: amounts not settled yet
        /// </summary>
        public static bool CheckRunningTrxn(long? bankId = null)
        {
            return DataAccess.QueryFirst<bool>("SELECT EXISTS (SELECT 1 FROM \"ShadowBalance\" WHERE (\"RunningCR\" <> 0 OR \"RunningDR\" <> 0) " +
                "AND (@bankId::bigint IS NULL OR \"BankId\" = @bankId::bigint))", new { bankId });
        }

    }
}
