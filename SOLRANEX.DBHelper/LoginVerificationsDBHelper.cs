using System;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class LoginVerificationsDBHelper
    {
        /// <summary>
        /// True when the code given is one the user was sent today and it has not expired yet
        /// </summary>
        public static bool CheckIfLoginVerfictinCodeExpired(int userId, string verificationCode, DateTime now)
        {
            return DataAccess.QueryFirst<int>(
                "SELECT count(*) FROM \"LoginVerification\" WHERE \"UserId\" = @userId AND \"VerifactionCode\" = @verificationCode " +
                "AND \"Date\"::date = @now::date AND \"ExpiryTime\" >= @time",
                new { userId, verificationCode, now, time = now.TimeOfDay }) > 0;
        }

        public static void SaveLoginVerifications(LoginVerification loginVerification)
        {
            DataAccess.Insert(loginVerification, "Id");
        }
    }
}
