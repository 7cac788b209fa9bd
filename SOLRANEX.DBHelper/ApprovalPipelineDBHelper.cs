using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class ApprovalPipelineDBHelper
    {
        public static long SaveApprovalPipeline(ApprovalPipeline pipeline)
        {
            return DataAccess.Insert(pipeline, "Id");
        }
    }
}
