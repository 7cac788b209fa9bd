using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class AggTransactionMDRHelper
    {
        public static void SaveTransactionMDR(AggTransactionMDR _TransactionMDR)
        {
            throw new NotImplementedException(); // GAP
        }

    }
}
