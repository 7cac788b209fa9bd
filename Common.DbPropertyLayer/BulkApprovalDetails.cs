using System;

namespace Common.DbPropertyLayer
{
    /// <summary>
    /// A row of a bulk approval file: the pipeline row and the checker's decision on it (PipelineStatus), with what came of it
    /// </summary>
    public class BulkApprovalDetails
    {
        public long Id { get; set; }
        public long BulkApprovalMasterId { get; set; }
        public long PipelineId { get; set; }
        public int ApprovalStatus { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime UpdateDate { get; set; }
    }
}
