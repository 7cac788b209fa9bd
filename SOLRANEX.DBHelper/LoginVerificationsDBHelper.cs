using System;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class LoginVerificationsDBHelper
    {
        /// <summary>
        /// True when the code given is one the user was sent and it has not expired yet
        /// </summary>
        public static bool CheckIfLoginVerfictinCodeExpired(int userId, string verificationCode, DateTime now)
        {
            return DataAccess.QueryFirst<int>(
                "SELECT count(*) FROM \"LoginVerification\" WHERE \"UserId\" = @userId AND \"VerifactionCode\" = @verificationCode " +
                // the expiry is a time of day: one before the code's own time is on the next day
                "AND \"Date\"::date + \"ExpiryTime\" + CASE WHEN \"ExpiryTime\" < \"Date\"::time THEN interval '1 day' ELSE interval '0' END >= @now",
                new { userId, verificationCode, now }) > 0;
        }

        public static void SaveLoginVerifications(LoginVerification loginVerification)
        {
            DataAccess.Insert(loginVerification, "Id");
        }
    }
}
