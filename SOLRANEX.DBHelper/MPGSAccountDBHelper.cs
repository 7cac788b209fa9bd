using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class MPGSAccountDBHelper
    {
        public static List<int> GetMPGSAccountByMerchantRefId(int merchantRefId, long p1)
        {
            throw new NotImplementedException(); // GAP
        }

    }
}
