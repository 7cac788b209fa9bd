using Common.DbPropertyLayer;
using Common.Message.MerchantMessages;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class BulkMerchantMasterDBHelper
    {
        public static BulkMerchantMaster GetBulkMerchantMaster(long bulkMerchantMasterId)
        {
            return DataAccess.QueryFirst<BulkMerchantMaster>("SELECT * FROM \"BulkMerchantMaster\" WHERE \"Id\" = @bulkMerchantMasterId", new { bulkMerchantMasterId });
        }

        /// <summary>
        /// Adds the upload, or changes it where its id is set; returns its id
        /// </summary>
        public static long SaveBulkMerchantMaster(BulkMerchantMaster BulkMerchantMaster)
        {
            return BulkMerchantMaster.Id = DataAccess.Save(BulkMerchantMaster, "Id");
        }

        /// <summary>
        /// The uploads, the newest first, each with the count of all
        /// </summary>
        public static List<BulkMerchantMaster> SearchBulkMerchantMaster(SearchBulkMerchantMasterReq requestParameter)
        {
            return DataAccess.Query<BulkMerchantMaster>("SELECT *, COUNT(*) OVER () AS \"TotalCount\" FROM \"BulkMerchantMaster\" ORDER BY \"Id\" DESC");
        }
    }
}
