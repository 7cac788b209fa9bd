/*
 * A batch with maker, checker, status and optional parent; CheckerId is an int while MakerId is a
 * long, and ParentId may be null.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class ApprovalBatch
    {
        public int? AMSId { get; set; }
        public long ID { get; set; }
        public bool IsSettle { get; set; }
        public int CheckerId { get; set; }
        public long MakerId { get; set; }
        public long? ParentId { get; set; }
        public string RejectReason { get; set; }
        public int Status { get; set; }
        public DateTime UpdateDate { get; set; }
    }
}
