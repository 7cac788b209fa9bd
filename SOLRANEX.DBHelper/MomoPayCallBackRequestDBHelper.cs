using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class MomoPayCallBackRequestDBHelper
    {
        public class CallBackStatus : Common.Message.IntegrationMessages.MOMOPay.CallBackStatus { }

        public static void SaveMomoPayCallBackRequest(MomoPayCallBackRequest request)
        {
            request.Id = DataAccess.Save(request, "Id");
        }

        /// <summary>
        /// The callback request of the MoMo Pay reference (the latest when there are several)
        /// </summary>
        public static MomoPayCallBackRequest GetMomoPayCallBackRequest(Guid idGuid)
        {
            return DataAccess.QueryFirst<MomoPayCallBackRequest>("SELECT * FROM \"MomoPayCallBackRequest\" WHERE \"IdGuid\" = @idGuid ORDER BY \"Id\" DESC LIMIT 1", new { idGuid });
        }

        /// <summary>
        /// The merchant's callback requests, oldest first
        /// </summary>
        public static List<MomoPayCallBackRequest> GetCallBackRequestByMerchantRefId(long merchantRefId)
        {
            return DataAccess.Query<MomoPayCallBackRequest>("SELECT * FROM \"MomoPayCallBackRequest\" WHERE \"MerchantRefId\" = @merchantRefId ORDER BY \"Id\"", new { merchantRefId });
        }

    }
}
