/*
 * A request awaiting approval, holding its serialized request and serialized old data. Its action,
 * operation and status codes are ints, and its maker and parent may be null.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class ApprovalPipeline
    {
        public long Id { get; set; }
        public int ActionType { get; set; }
        public long BankId { get; set; }
        public DateTime CreationDate { get; set; }
        public string MagicField { get; set; }
        public long? MakerId { get; set; }
        public string OldDataUpdateSerialized { get; set; }
        public int OperationType { get; set; }
        public long? ParentId { get; set; }
        public string SerializedRequest { get; set; }
        public int Status { get; set; }
    }
}
