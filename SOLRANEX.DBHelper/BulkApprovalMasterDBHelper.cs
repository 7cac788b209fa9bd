using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class BulkApprovalMasterDBHelper
    {
        public static BulkApprovalMaster GetBulkApprovalMaster(long id)
        {
            return DataAccess.QueryFirst<BulkApprovalMaster>("SELECT * FROM \"BulkApprovalMaster\" WHERE \"Id\" = @id", new { id });
        }

        /// <summary>
        /// Adds the file, or changes it where its id is set; returns its id
        /// </summary>
        public static long SaveBulkApprovalMaster(BulkApprovalMaster master)
        {
            return master.Id = DataAccess.Save(master, "Id");
        }

        /// <summary>
        /// Sets the file's status where it still has the one given; answers whether it had
        /// </summary>
        public static bool UpdateBulkApprovalMasterStatus(long id, int fromStatus, int status)
        {
            return DataAccess.Execute("UPDATE \"BulkApprovalMaster\" SET \"Status\" = @status, \"UpdateDate\" = now() WHERE \"Id\" = @id AND \"Status\" = @fromStatus", new { id, fromStatus, status }) == 1;
        }

        /// <summary>
        /// The bank's bulk approval files of the status asked (each may be left out), newest first
        /// </summary>
        public static List<BulkApprovalMaster> SearchBulkApprovalMaster(long? bankId, int? status)
        {
            return DataAccess.Query<BulkApprovalMaster>("SELECT * FROM \"BulkApprovalMaster\" WHERE (@bankId::bigint IS NULL OR \"BankId\" = @bankId::bigint) " +
                "AND (@status::int IS NULL OR \"Status\" = @status::int) ORDER BY \"Id\" DESC", new { bankId, status });
        }
    }
}
