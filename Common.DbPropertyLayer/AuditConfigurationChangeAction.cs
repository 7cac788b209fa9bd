/*
 * Records a change to one parameter of a configuration profile, keeping the old and new values as
 * strings and linking to an audit entry by AuditId.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class AuditConfigurationChangeAction
    {
        public int Id { get; set; }
        public DateTime ActionDate { get; set; }
        public string ActionName { get; set; }
        public string ActionValue { get; set; }
        public int AuditId { get; set; }
        public int ConfigurationProfileId { get; set; }
        public string NewValue { get; set; }
        public string OldValue { get; set; }
        public int ParameterId { get; set; }
    }
}
