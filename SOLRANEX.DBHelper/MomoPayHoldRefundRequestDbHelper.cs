using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class MomoPayHoldRefundRequestDbHelper
    {
        /// <summary>
        /// Inserts the held refund request, or updates it when it has an id; returns its id
        /// </summary>
        public static long SaveMomoPayHoldRefundRequest(MomoPayHoldRefundRequest request)
        {
            return request.Id = DataAccess.Save(request, "Id");
        }

        /// <summary>
        /// The merchant's held refund requests in the status (a RefundRequestStatus), oldest first
        /// </summary>
        public static List<MomoPayHoldRefundRequest> GetByMerchantRefIdAndStatus(long merchantRefId, int status)
        {
            return DataAccess.Query<MomoPayHoldRefundRequest>("SELECT * FROM \"MomoPayHoldRefundRequest\" WHERE \"MerchantRefId\" = @merchantRefId AND \"Status\" = @status ORDER BY \"Id\"",
                new { merchantRefId, status });
        }
    }
}
