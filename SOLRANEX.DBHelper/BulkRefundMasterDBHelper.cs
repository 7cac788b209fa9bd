using Common.DbPropertyLayer;
using Common.Message.MerchantMessages;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class BulkRefundMasterDBHelper
    {
        public static BulkRefundMaster GetBulkRefundMaster(long bulkRefundMasterId)
        {
            return DataAccess.QueryFirst<BulkRefundMaster>("SELECT * FROM \"BulkRefundMaster\" WHERE \"Id\" = @bulkRefundMasterId", new { bulkRefundMasterId });
        }

        /// <summary>
        /// Adds the upload, or changes it where its id is set; returns its id
        /// </summary>
        public static long SaveBulkRefundMaster(BulkRefundMaster BulkRefundMaster)
        {
            return BulkRefundMaster.Id = DataAccess.Save(BulkRefundMaster, "Id");
        }

        /// <summary>
        /// The uploads, the newest first, each with the count of all
        /// </summary>
        public static List<BulkRefundMaster> SearchBulkRefundMaster(SearchBulkRefundMasterReq requestParameter)
        {
            return DataAccess.Query<BulkRefundMaster>("SELECT *, COUNT(*) OVER () AS \"TotalCount\" FROM \"BulkRefundMaster\" ORDER BY \"Id\" DESC");
        }
    }
}
