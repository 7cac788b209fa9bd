using Common.DbPropertyLayer;
using Common.Message.TerminalMessages;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class BulkTerminalMasterDBHelper
    {
        public static BulkTerminalMaster GetBulkTerminalMaster(long bulkTerminalMasterId)
        {
            return DataAccess.QueryFirst<BulkTerminalMaster>("SELECT * FROM \"BulkTerminalMaster\" WHERE \"Id\" = @bulkTerminalMasterId", new { bulkTerminalMasterId });
        }

        /// <summary>
        /// Adds the uploaded file's row, or updates it where it has an id; returns its id
        /// </summary>
        public static long SaveBulkTerminalMaster(BulkTerminalMaster bulkTerminalMaster)
        {
            return bulkTerminalMaster.Id = DataAccess.Save(bulkTerminalMaster, "Id", "TotalCount");
        }

        /// <summary>
        /// The uploaded files of the bank, status and name asked (each may be left out), newest first, one page of them, each row carrying the count of all found
        /// </summary>
        public static List<BulkTerminalMaster> SearchBulkTerminalMaster(SearchBulkTerminalMasterReq requestParameter)
        {
            return DataAccess.Query<BulkTerminalMaster>(
                "SELECT *, count(*) OVER ()::int AS \"TotalCount\" FROM (SELECT * FROM \"BulkTerminalMaster\") m WHERE (@bankId::bigint IS NULL OR \"BankId\" = @bankId::bigint) " +
                "AND (@status::int IS NULL OR \"Status\" = @status::int) AND (@name::text IS NULL OR \"FileName\" ILIKE '%' || @name::text || '%') " +
                "ORDER BY \"Id\" DESC OFFSET @start LIMIT @length::int",
                new { bankId = requestParameter.BankId, status = requestParameter.Status, name = requestParameter.FileName, start = requestParameter.DisplayStart,
                    length = requestParameter.DisplayLength > 0 ? requestParameter.DisplayLength : (int?)null });
        }
    }
}
