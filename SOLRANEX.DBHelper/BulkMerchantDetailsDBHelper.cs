using Common.DbPropertyLayer;
using Common.Message.MerchantMessages;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class BulkMerchantDetailsDBHelper
    {
        /// <summary>
        /// One row by its id, or the rows of an upload in file order
        /// </summary>
        public static List<BulkMerchantDetails> GetBulkMerchantDetails(long id = 0, long bulkMerchantMasterId = 0)
        {
            return DataAccess.Query<BulkMerchantDetails>("SELECT * FROM \"BulkMerchantDetails\" WHERE (@id > 0 AND \"Id\" = @id) OR (@id = 0 AND \"BulkMerchantMasterId\" = @bulkMerchantMasterId) ORDER BY \"RowNum\"",
                new { id, bulkMerchantMasterId });
        }

        /// <summary>
        /// Adds the row, or changes it where its id is set
        /// </summary>
        public static void SaveBulkMerchantDetails(BulkMerchantDetails item)
        {
            item.Id = DataAccess.Save(item, "Id");
        }

        /// <summary>
        /// The rows of an upload in file order, each with the count of all
        /// </summary>
        public static List<BulkMerchantDetails> SearchBulkMerchantDetails(SearchBulkMerchantDetailsReq requestParameter)
        {
            return DataAccess.Query<BulkMerchantDetails>("SELECT *, COUNT(*) OVER () AS \"TotalCount\" FROM \"BulkMerchantDetails\" WHERE \"BulkMerchantMasterId\" = @BulkMerchantMasterId ORDER BY \"RowNum\"", new { requestParameter.BulkMerchantMasterId });
        }
    }
}
