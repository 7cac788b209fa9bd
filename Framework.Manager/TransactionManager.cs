using System;
using System.Collections.Generic;

namespace Framework.Manager
{
    public static class TransactionManager
    {
        public static decimal? CalcNetSettlement(object p0, decimal p1, decimal p2, decimal p3, decimal? p4, decimal? subMerchantAMSTranxNetAmount, object p6)
        {
            throw new NotImplementedException(); // GAP
        }

        public static decimal? GetAcquirerFees(decimal trxnAmount, long p1, int transactionType, int decimalfraction)
        {
            throw new NotImplementedException(); // GAP
        }
    }
}
