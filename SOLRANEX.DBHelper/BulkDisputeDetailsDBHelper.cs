/*
 * Reads the rows of a bulk dispute file in RowNum order and saves single rows through DataAccess.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class BulkDisputeDetailsDBHelper
    {
        public static List<BulkDisputeDetails> GetBulkDisputeDetailsByBulkDisputeMasterId(long id)
        {
            return DataAccess.Query<BulkDisputeDetails>("SELECT * FROM \"BulkDisputeDetails\" WHERE \"BulkDisputeMasterId\" = @id ORDER BY \"RowNum\"", new { id });
        }

        public static void SaveBulkDisputeDetails(BulkDisputeDetails item)
        {
            // The id that Save hands back is written onto the item, so the caller can see it after
            // the call.
            item.Id = DataAccess.Save(item, "Id");
        }

    }
}
