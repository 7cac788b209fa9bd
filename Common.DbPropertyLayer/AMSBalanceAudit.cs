/*
 * An audit message tied to a balance row through AMSBalanceId, with its creation date.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class AMSBalanceAudit
    {
        public long Id { get; set; }
        public long AMSBalanceId { get; set; }
        public string AuditMessage { get; set; }
        public DateTime CreateDate { get; set; }
    }
}
