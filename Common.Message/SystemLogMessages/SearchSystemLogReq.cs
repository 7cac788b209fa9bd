/*
 * Filters system logs by a date window, DateTimeFrom and DateTimeTo, and an int EventType; null
 * leaves each of these unset, while DisplayStart and DisplayLength default to zero.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.SystemLogMessages
{
    public class SearchSystemLogReq : TransformRequestBase
    {
        public DateTime? DateTimeFrom { get; set; }
        public DateTime? DateTimeTo { get; set; }
        public int DisplayLength { get; set; }
        public int DisplayStart { get; set; }
        public int? EventType { get; set; }
    }
}
