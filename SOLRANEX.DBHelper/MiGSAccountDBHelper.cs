using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class MiGSAccountDBHelper
    {
        public static List<int> GetMiGSAccountByMerchantRefId(int merchantRefId, long p1)
        {
            throw new NotImplementedException(); // GAP
        }

    }
}
