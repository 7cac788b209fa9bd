/*
 * One changed field for audit display: its name with its old and new values as text.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.ApprovalPipelineMessages
{
    public class DataAudit
    {
        public string FieldName { get; set; }
        public string FieldNewValue { get; set; }
        public string FieldOldValue { get; set; }
    }
}
