using Common.DbPropertyLayer;
using Common.Message.MerchantMessages;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class BulkR2PMasterDBHelper
    {
        public static BulkR2PMaster GetBulkR2PMaster(long bulkR2PMasterId)
        {
            return DataAccess.QueryFirst<BulkR2PMaster>("SELECT * FROM \"BulkR2PMaster\" WHERE \"Id\" = @bulkR2PMasterId", new { bulkR2PMasterId });
        }

        /// <summary>
        /// Adds the upload, or changes it where its id is set; returns its id
        /// </summary>
        public static long SaveBulkR2PMaster(BulkR2PMaster BulkR2PMaster)
        {
            return BulkR2PMaster.Id = DataAccess.Save(BulkR2PMaster, "Id");
        }

        /// <summary>
        /// The uploads, the newest first, each with the count of all
        /// </summary>
        public static List<BulkR2PMaster> SearchBulkR2PMaster(SearchBulkR2PMasterReq requestParameter)
        {
            return DataAccess.Query<BulkR2PMaster>("SELECT *, COUNT(*) OVER () AS \"TotalCount\" FROM \"BulkR2PMaster\" ORDER BY \"Id\" DESC");
        }
    }
}
