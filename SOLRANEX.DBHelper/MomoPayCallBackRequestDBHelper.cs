using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class MomoPayCallBackRequestDBHelper
    {
        public static void SaveMomoPayCallBackRequest(MomoPayCallBackRequest request)
        {
            request.Id = DataAccess.Save(request, "Id");
        }

    }
}
