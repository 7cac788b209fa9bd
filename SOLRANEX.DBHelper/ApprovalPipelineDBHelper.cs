using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class ApprovalPipelineDBHelper
    {
        public static long SaveApprovalPipeline(ApprovalPipeline pipeline)
        {
            return DataAccess.Insert(pipeline, "Id");
        }
        /// <summary>
        /// The bank's latest pipeline request on the entity the magic field names
        /// </summary>
        public static ApprovalPipeline GetApprovalPipelineByMagicField(string magicField, long bankId)
        {
            return DataAccess.QueryFirst<ApprovalPipeline>("SELECT * FROM \"ApprovalPipeline\" WHERE \"MagicField\" = @magicField AND \"BankId\" = @bankId ORDER BY \"Id\" DESC", new { magicField, bankId });
        }

        public static ApprovalPipeline GetApprovalPipeline(long id)
        {
            return DataAccess.QueryFirst<ApprovalPipeline>("SELECT * FROM \"ApprovalPipeline\" WHERE \"Id\" = @id", new { id });
        }

        /// <summary>
        /// The pipeline rows of the bank, the status, the operation and the maker asked (each may be left out), newest first
        /// </summary>
        public static List<ApprovalPipeline> SearchApprovalPipelines(long? bankId, int? status, int? operationType, long? makerId)
        {
            return DataAccess.Query<ApprovalPipeline>("SELECT * FROM \"ApprovalPipeline\" WHERE (@bankId::bigint IS NULL OR \"BankId\" = @bankId::bigint) " +
                "AND (@status::int IS NULL OR \"Status\" = @status::int) AND (@operationType::int IS NULL OR \"OperationType\" = @operationType::int) " +
                "AND (@makerId::bigint IS NULL OR \"MakerId\" = @makerId::bigint) ORDER BY \"Id\" DESC", new { bankId, status, operationType, makerId });
        }

        /// <summary>
        /// Sets the row's status where it still has the one given; answers whether it had
        /// </summary>
        public static bool UpdateApprovalPipelineStatus(long id, int fromStatus, int status)
        {
            return DataAccess.Execute("UPDATE \"ApprovalPipeline\" SET \"Status\" = @status WHERE \"Id\" = @id AND \"Status\" = @fromStatus", new { id, fromStatus, status }) == 1;
        }
    }
}
