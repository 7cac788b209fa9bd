using System.Collections.Generic;
using Common.DbPropertyLayer;
using Common.Message.SystemLogMessages;

namespace SOLRANEX.DBHelper
{
    public static class SystemEventLogDBHelper
    {
        /// <summary>
        /// The system events between the times asked and of the type asked (each may be left out), newest first, one page
        /// of them, each row carrying the count of all that were found. An event's type is its number where it was logged with one
        /// </summary>
        public static List<SearchSystemLog> SearchSystemLogs(SearchSystemLogReq request)
        {
            return DataAccess.Query<SearchSystemLog>(
                "SELECT *, count(*) OVER () AS \"TotalCount\" FROM (SELECT \"Id\" AS \"ID\", \"CreationDate\" AS \"DateTime\", \"Message\" AS \"EventData\", " +
                "CASE WHEN \"EventType\" ~ '^[0-9]+$' THEN \"EventType\"::int ELSE 0 END AS \"EventType\" FROM \"SystemEventLog\") e " +
                "WHERE (@from::timestamp IS NULL OR \"DateTime\" >= @from::timestamp) AND (@to::timestamp IS NULL OR \"DateTime\" <= @to::timestamp) " +
                "AND (@type::int IS NULL OR \"EventType\" = @type::int) ORDER BY \"ID\" DESC OFFSET @start LIMIT @length::int",
                new { from = request.DateTimeFrom, to = request.DateTimeTo, type = request.EventType, start = request.DisplayStart, length = request.DisplayLength > 0 ? request.DisplayLength : (int?)null });
        }
    }
}
