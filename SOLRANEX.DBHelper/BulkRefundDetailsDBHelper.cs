using Common.DbPropertyLayer;
using Common.Message.MerchantMessages;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class BulkRefundDetailsDBHelper
    {
        /// <summary>
        /// Adds the row, or changes it where its id is set
        /// </summary>
        public static void SaveBulkRefundDetails(BulkRefundDetails item)
        {
            item.Id = DataAccess.Save(item, "Id");
        }

        /// <summary>
        /// The rows of an upload in file order, each with the count of all
        /// </summary>
        public static List<BulkRefundDetails> SearchBulkRefundDetails(SearchBulkRefundDetailsReq requestParameter)
        {
            return DataAccess.Query<BulkRefundDetails>("SELECT *, COUNT(*) OVER () AS \"TotalCount\" FROM \"BulkRefundDetails\" WHERE \"BulkRefundMasterId\" = @BulkRefundMasterId ORDER BY \"RowNum\"", new { requestParameter.BulkRefundMasterId });
        }

        /// <summary>
        /// The row with the given id, or (id 0) all rows of the upload in file order
        /// </summary>
        public static List<BulkRefundDetails> GetBulkRefundDetails(long id, long bulkRefundMasterId)
        {
            return DataAccess.Query<BulkRefundDetails>("SELECT * FROM \"BulkRefundDetails\" WHERE (@id > 0 AND \"Id\" = @id) OR (@id = 0 AND \"BulkRefundMasterId\" = @bulkRefundMasterId) ORDER BY \"RowNum\"",
                new { id, bulkRefundMasterId });
        }
    }
}
