using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class mVisaOrderDBHelper
    {
        public static long? SavemVisaOrder(mVisaOrder order)
        {
            return order.Id = DataAccess.Save(order, "Id");
        }

    }
}
