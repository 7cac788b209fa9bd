using System.Collections.Generic;
using Common.DbPropertyLayer;
using Common.Message.SMSLogMessages;

namespace SOLRANEX.DBHelper
{
    public static class SmsLogDBHelper
    {
        /// <summary>
        /// The SMS logs with their bank's name, newest first, each row carrying the count of all
        /// </summary>
        public static List<SmsLogReport> SearchSmsLogs(SearchSmsLogReq request)
        {
            return DataAccess.Query<SmsLogReport>(
                "SELECT s.\"CreationDate\" AS \"DateTime\", s.\"MobileNumber\" AS \"ToMobileNumber\", s.\"Message\" AS \"SMS\", s.\"Status\", " +
                "s.\"SMSAPIType\" AS \"API\", b.\"Name\" AS \"BankName\", count(*) OVER () AS \"TotalCount\" " +
                "FROM \"SmsLog\" s LEFT JOIN \"Bank\" b ON b.\"Id\" = s.\"BankId\" ORDER BY s.\"Id\" DESC");
        }
    }
}
