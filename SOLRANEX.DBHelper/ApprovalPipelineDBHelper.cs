using System;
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

    }
}
