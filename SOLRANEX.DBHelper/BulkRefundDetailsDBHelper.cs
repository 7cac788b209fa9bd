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
    }
}
