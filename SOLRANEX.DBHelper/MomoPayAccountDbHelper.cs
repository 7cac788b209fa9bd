using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class MomoPayAccountDbHelper
    {
        public static MomoPayAccount GetMomoPayAccount(object p0)
        {
            throw new NotImplementedException(); // GAP
        }

    }
}
