using System;

namespace Common.DbPropertyLayer
{
    /// <summary>
    /// A row of the configuration history search: a changed parameter with the audit action it belongs to
    /// </summary>
    public class SearchConfigHistory : AuditConfigurationChangeAction
    {
        public string UserName { get; set; }
        public string ParameterName { get; set; }
        public int TotalCount { get; set; }
    }
}
