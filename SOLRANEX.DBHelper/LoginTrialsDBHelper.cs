/*
 * Keeps one login-trial row per user. SaveLoginTrial first looks for the user's row, then either
 * updates it by UserId or inserts a new one with the user id, trial count and last login date.
 */
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class LoginTrialsDBHelper
    {
        /// <summary>
        /// True when GetLoginTrialByUserId returns a non-null row for the user.
        /// </summary>
        public static bool CheckLoginTrialExists(int userId)
        {
            return GetLoginTrialByUserId(userId) != null;
        }

        public static LoginTrial GetLoginTrialByUserId(int userId)
        {
            return DataAccess.QueryFirst<LoginTrial>("SELECT * FROM \"LoginTrial\" WHERE \"UserId\" = @userId", new { userId });
        }

        /// <summary>
        /// One row a user: inserted on the first trial, updated after
        /// </summary>
        public static void SaveLoginTrial(LoginTrial loginTrial)
        {
            if (CheckLoginTrialExists(loginTrial.UserId))
            {
                DataAccess.Update(loginTrial, "UserId");
            }
            else
            {
                // Only these three columns are written, so any other column of a new row takes the
                // table's default.
                DataAccess.Execute("INSERT INTO \"LoginTrial\" (\"UserId\", \"TrialCount\", \"LastLoginDate\") VALUES (@UserId, @TrialCount, @LastLoginDate)", loginTrial);
            }
        }
    }
}
