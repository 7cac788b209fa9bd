using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class UPGAccountDataDBHelper
    {
        public static UPGAccountData GetUPGAccountData(long? uPGAccountId)
        {
            throw new NotImplementedException(); // GAP
        }

    }
}
