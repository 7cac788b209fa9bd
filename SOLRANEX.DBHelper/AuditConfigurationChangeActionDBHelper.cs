using Common.DbPropertyLayer;
using Common.Message.TerminalMessages;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class AuditConfigurationChangeActionDBHelper
    {
        public static void SaveAuditConfigurationChangeAction(AuditConfigurationChangeAction action)
        {
            DataAccess.Save(action, "Id");
        }

        /// <summary>
        /// The changes of the configuration profile asked (or of all), newest first, one page of them, each with the user who made it,
        /// the parameter's label and the count of all found
        /// </summary>
        public static List<SearchConfigHistory> SearchConfigHistory(SearchConfigHistoryReq request)
        {
            return DataAccess.Query<SearchConfigHistory>(
                "SELECT c.*, au.\"UserName\", p.\"Label\" AS \"ParameterName\", count(*) OVER ()::int AS \"TotalCount\" FROM \"AuditConfigurationChangeAction\" c " +
                "LEFT JOIN \"Audit\" au ON au.\"AuditId\" = c.\"AuditId\" LEFT JOIN \"Parameter\" p ON p.\"Id\" = c.\"ParameterId\" " +
                "WHERE (@configId::int IS NULL OR c.\"ConfigurationProfileId\" = @configId::int) ORDER BY c.\"ActionDate\" DESC, c.\"Id\" DESC OFFSET @start LIMIT @length::int",
                new { configId = request.ConfigurationProfileId, start = request.DisplayStart, length = request.DisplayLength > 0 ? request.DisplayLength : (int?)null });
        }
    }
}
