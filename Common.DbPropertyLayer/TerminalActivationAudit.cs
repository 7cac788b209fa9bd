/*
 * Records one audit entry of a terminal node's active state, with the date of the entry.
 */
using System;

namespace Common.DbPropertyLayer
{
    public class TerminalActivationAudit
    {
        public int Id { get; set; }
        public long NodeId { get; set; }
        public bool IsActive { get; set; }
        public DateTime AuditDate { get; set; }
    }
}
