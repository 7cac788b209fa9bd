/*
 * Reads stored exception logs through DataAccess: a filtered, paged search driven by the request's
 * text fields, one log by id, or all logs newest first.
 */
using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Common.Message.CommnuicationLogMessages;

namespace SOLRANEX.DBHelper
{
    public static class ExceptionLogDBHelper
    {
        /// <summary>
        /// The exception logs between the dates asked (either may be left out), newest first, one page of them,
        /// each row carrying the count of all that were found
        /// </summary>
        public static List<ExceptionLog> SearchExceptionLogs(SearchExceptionLogReq request)
        {
            // Out targets for the TryParse calls below; their values are used only when parsing
            // succeeds.
            DateTime from, to;
            int start, length;
            // Unparsable dates become null, which the ::timestamp casts turn into an open end; a
            // bad start becomes 0, and a length that fails or is not positive becomes null, so
            // LIMIT NULL returns every row from the offset. Example: DisplayStart "20" and
            // DisplayLength "10" give the 21st to 30th newest logs.
            return DataAccess.Query<ExceptionLog>(
                "SELECT *, count(*) OVER () AS \"TotalCount\" FROM \"ExceptionLog\" WHERE (@from::timestamp IS NULL OR \"DateTime\" >= @from::timestamp) " +
                "AND (@to::timestamp IS NULL OR \"DateTime\" <= @to::timestamp) ORDER BY \"Id\" DESC OFFSET @start LIMIT @length::int",
                new
                {
                    from = DateTime.TryParse(request.DateFrom, out from) ? from : (DateTime?)null,
                    to = DateTime.TryParse(request.DateTo, out to) ? to : (DateTime?)null,
                    start = int.TryParse(request.DisplayStart, out start) ? start : 0,
                    length = int.TryParse(request.DisplayLength, out length) && length > 0 ? length : (int?)null
                });
        }

        public static ExceptionLog GetExceptionLog(long id)
        {
            return DataAccess.QueryFirst<ExceptionLog>("SELECT * FROM \"ExceptionLog\" WHERE \"Id\" = @id", new { id });
        }

        public static List<ExceptionLog> GetAllExceptionLogs()
        {
            return DataAccess.Query<ExceptionLog>("SELECT * FROM \"ExceptionLog\" ORDER BY \"Id\" DESC");
        }
    }
}
