using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class CyberSourceAccountDBHelper
    {
        public static List<int> GetCyberSourceAccountByMerchantRefId(int merchantRefId, long p1)
        {
            throw new NotImplementedException(); // GAP
        }

    }
}
