/*
 * Looks up and stores forgot-password trials that hold a user's one-time codes.
 */
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class ForgetPasswordTrialsDBHelper
    {
        /// <summary>
        /// The user's forgot-password trial that holds the OTP given, if any
        /// </summary>
        public static ForgetPasswordTrialsAccounts CheckForgetPasswordOtp(string userName, long otpCode)
        {
            // Where several trials share the user and code, the newest by id is returned; no match
            // gives the default.
            return DataAccess.QueryFirst<ForgetPasswordTrialsAccounts>(
                "SELECT * FROM \"ForgetPasswordTrialsAccounts\" WHERE \"UserName\" = @userName AND \"OtpCode\" = @otpCode ORDER BY \"Id\" DESC LIMIT 1",
                new { userName, otpCode });
        }

        public static void SaveForgetPasswordTrialsAccount(ForgetPasswordTrialsAccounts trial)
        {
            // Updates the trial when its Id is above zero, else inserts it.
            DataAccess.Save(trial, "Id");
        }
    }
}
