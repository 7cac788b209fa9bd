using Common.DbPropertyLayer;
using Common.Message.TerminalMessages;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class BulkTerminalDetailsDBHelper
    {
        /// <summary>
        /// The row of the id, or the rows of the uploaded file (an id or file of 0 or null is not asked), latest first
        /// </summary>
        public static List<BulkTerminalDetails> GetBulkTerminalDetails(long? id, long? bulkTerminalMasterId)
        {
            return DataAccess.Query<BulkTerminalDetails>("SELECT * FROM \"BulkTerminalDetails\" WHERE (@id::bigint IS NULL OR \"Id\" = @id::bigint) " +
                "AND (@masterId::bigint IS NULL OR \"BulkTerminalMasterId\" = @masterId::bigint) ORDER BY \"Id\" DESC",
                new { id = id > 0 ? id : null, masterId = bulkTerminalMasterId > 0 ? bulkTerminalMasterId : null });
        }

        /// <summary>
        /// Adds the row, or updates it where it has an id
        /// </summary>
        public static void SaveBulkTerminalDetails(BulkTerminalDetails bulkTerminalDetails)
        {
            bulkTerminalDetails.Id = DataAccess.Save(bulkTerminalDetails, "Id", "TotalCount");
        }

        /// <summary>
        /// The rows of the uploaded file in the file's order, one page of them, each row carrying the count of all found
        /// </summary>
        public static List<BulkTerminalDetails> SearchBulkTerminalDetails(SearchBulkTerminalDetailsReq requestParameter)
        {
            return DataAccess.Query<BulkTerminalDetails>(
                "SELECT *, count(*) OVER ()::int AS \"TotalCount\" FROM (SELECT * FROM \"BulkTerminalDetails\") d WHERE \"BulkTerminalMasterId\" = @masterId " +
                "ORDER BY \"RowNum\", \"Id\" OFFSET @start LIMIT @length::int",
                new { masterId = requestParameter.BulkTerminalMasterId, start = requestParameter.DisplayStart,
                    length = requestParameter.DisplayLength > 0 ? requestParameter.DisplayLength : (int?)null });
        }
    }
}
