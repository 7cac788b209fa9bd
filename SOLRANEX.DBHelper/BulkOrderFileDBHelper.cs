using Common.DbPropertyLayer;
using Common.Message.MerchantMessages.InvoiceCloudMessages;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class BulkOrderFileDBHelper
    {
        public static BulkOrderFile GetBulkOrderFile(long id)
        {
            return DataAccess.QueryFirst<BulkOrderFile>("SELECT * FROM \"BulkOrderFile\" WHERE \"Id\" = @id", new { id });
        }

        /// <summary>
        /// Adds the file, or changes it where its id is set; returns its id
        /// </summary>
        public static long SaveBulkOrderFile(BulkOrderFile bulkOrder)
        {
            return bulkOrder.Id = DataAccess.Save(bulkOrder, "Id");
        }

        /// <summary>
        /// The merchant's uploaded order files, the newest first, each with the count of all
        /// </summary>
        public static List<BulkOrderFile> SearchBulkOrder(SearchBulkOrderUploadFileReq requestParameter)
        {
            return DataAccess.Query<BulkOrderFile>("SELECT f.*, COUNT(*) OVER () AS \"TotalCount\" FROM \"BulkOrderFile\" f JOIN \"Merchant\" m ON m.\"MerchantRefId\" = f.\"MerchantRefID\" " +
                "WHERE m.\"MerchantId\" = @MerchantId ORDER BY f.\"Id\" DESC", new { requestParameter.MerchantId });
        }
    }
}
