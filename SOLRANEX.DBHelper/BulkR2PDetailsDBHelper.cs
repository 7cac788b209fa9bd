using System;
using Common.DbPropertyLayer;
using Common.Message.MerchantMessages;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class BulkR2PDetailsDBHelper
    {
        /// <summary>
        /// Adds the row, or changes it where its id is set
        /// </summary>
        public static void SaveBulkR2PDetails(BulkR2PDetails item)
        {
            item.Id = DataAccess.Save(item, "Id");
        }

        /// <summary>
        /// The rows of an upload in file order, each with the count of all
        /// </summary>
        public static List<BulkR2PDetails> SearchBulkR2PDetails(SearchBulkR2PDetailsReq requestParameter)
        {
            return DataAccess.Query<BulkR2PDetails>("SELECT *, COUNT(*) OVER () AS \"TotalCount\" FROM \"BulkR2PDetails\" WHERE \"BulkR2PMasterId\" = @BulkR2PMasterId ORDER BY \"RowNum\"", new { requestParameter.BulkR2PMasterId });
        }
        /// <summary>
        /// One row by its id, or the rows of an upload in file order
        /// </summary>
        public static List<BulkR2PDetails> GetBulkR2PDetails(long id, long bulkR2PMasterId)
        {
            return DataAccess.Query<BulkR2PDetails>("SELECT * FROM \"BulkR2PDetails\" WHERE (@id > 0 AND \"Id\" = @id) OR (@id = 0 AND \"BulkR2PMasterId\" = @bulkR2PMasterId) ORDER BY \"RowNum\"",
                new { id, bulkR2PMasterId });
        }

    }
}
