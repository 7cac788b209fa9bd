using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class BulkApprovalDetailsDBHelper
    {
        public static BulkApprovalDetails GetBulkApprovalDetails(long id)
        {
            return DataAccess.QueryFirst<BulkApprovalDetails>("SELECT * FROM \"BulkApprovalDetails\" WHERE \"Id\" = @id", new { id });
        }

        /// <summary>
        /// The rows of a bulk approval file of the status asked (may be left out), in their order
        /// </summary>
        public static List<BulkApprovalDetails> GetBulkApprovalDetailsByMasterId(long bulkApprovalMasterId, int? status = null)
        {
            return DataAccess.Query<BulkApprovalDetails>("SELECT * FROM \"BulkApprovalDetails\" WHERE \"BulkApprovalMasterId\" = @bulkApprovalMasterId " +
                "AND (@status::int IS NULL OR \"Status\" = @status::int) ORDER BY \"Id\"", new { bulkApprovalMasterId, status });
        }

        /// <summary>
        /// Adds the row, or changes it where its id is set; returns its id
        /// </summary>
        public static long SaveBulkApprovalDetails(BulkApprovalDetails details)
        {
            return details.Id = DataAccess.Save(details, "Id");
        }
    }
}
