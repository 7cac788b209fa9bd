/*
 * Loads, saves and lists the bulk dispute file headers of the BulkDisputeMaster table through
 * DataAccess.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class BulkDisputeMasterDBHelper
    {
        public static BulkDisputeMaster GetBulkDisputeMaster(long bulkDisputeMasterId)
        {
            return DataAccess.QueryFirst<BulkDisputeMaster>("SELECT * FROM \"BulkDisputeMaster\" WHERE \"Id\" = @bulkDisputeMasterId", new { bulkDisputeMasterId });
        }

        public static long SaveBulkDisputeMaster(BulkDisputeMaster BulkDisputeMaster)
        {
            // The id that Save returns is written back onto the object and is also returned, so a
            // caller can use either one.
            return BulkDisputeMaster.Id = DataAccess.Save(BulkDisputeMaster, "Id");
        }


        /// <summary>
        /// The bulk dispute files of the bank, newest first
        /// </summary>
        public static List<BulkDisputeMaster> SearchBulkDisputeMaster(long? bankId)
        {
            // A null bankId makes the first test true, so the files of every bank are listed, and
            // ordering by Id descending puts the latest ids first.
            return DataAccess.Query<BulkDisputeMaster>("SELECT * FROM \"BulkDisputeMaster\" WHERE (@bankId::bigint IS NULL OR \"BankId\" = @bankId::bigint) ORDER BY \"Id\" DESC", new { bankId });
        }
    }
}
