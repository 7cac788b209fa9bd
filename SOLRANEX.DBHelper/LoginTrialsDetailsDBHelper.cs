/*
 * Stores each login trial as its own row and reads back a user's trials within a trailing window
 * of minutes.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class LoginTrialsDetailsDBHelper
    {
        public static List<LoginTrialsDetails> GetLoginTrialDetailsByUserLoginTrialForLastMinutes(int userId, int minutes)
        {
            // The window ends at now() on the database clock, not the caller's. For example,
            // minutes 15 keeps rows whose DateTime falls in the last 15 minutes.
            return DataAccess.Query<LoginTrialsDetails>(
                "SELECT * FROM \"LoginTrialsDetails\" WHERE \"UserId\" = @userId AND \"DateTime\" >= now() - make_interval(mins => @minutes)",
                new { userId, minutes });
        }

        public static void Save(LoginTrialsDetails loginTrialsDetails)
        {
            DataAccess.Insert(loginTrialsDetails, "Id");
        }
    }
}
