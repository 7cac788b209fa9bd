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

    }
}
