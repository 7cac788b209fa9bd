/*
 * Records each change of a merchant's active state, with the new state and the date of the change.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class MerchantActivationAudit
    {
        public long Id { get; set; }
        public DateTime AuditDate { get; set; }
        public bool IsActive { get; set; }
        public int MerchantRefId { get; set; }
    }
}
