// Stand-in for WebMatrix.WebData (ASP.NET Web Pages' WebSecurity), which no package registry serves: the members
// that the user management calls, over the same tables as SOLRANEXMembershipProvider (UserProfile, WebPagesMembership).
using System;
using Common.DbPropertyLayer;
using Framework.Manager;
using SOLRANEX.DBHelper;

namespace WebMatrix.WebData
{
    public static class WebSecurity
    {
        public static void CreateUserAndAccount(string userName, string password)
        {
            var userId = UserProfileDBHelper.SaveUserProfile(new UserProfile { UserName = userName });
            DataAccess.Insert(new WebPagesMembership
            {
                UserId = userId,
                Password = MemebrshipManager.GenerateHashedSHA256(password),
                CreateDate = DateTime.Now,
                PasswordChangedDate = DateTime.Now
            }, "Id");
        }

        public static bool UserExists(string userName)
        {
            return GetUserId(userName) > 0;
        }

        public static int GetUserId(string userName)
        {
            return UserProfileDBHelper.GetUserProfileByUserName(userName)?.UserId ?? -1;
        }

        public static DateTime? GetPasswordChangedDate(string userName)
        {
            return webpages_MembershipDBHelper.Getwebpages_Membership(GetUserId(userName))?.PasswordChangedDate;
        }

        /// <summary>
        /// An unknown user still gets a token here, which updates no row, and no expiry date is
        /// stored; WebSecurity throws for an unknown user and stores an expiry.
        /// </summary>
        public static string GeneratePasswordResetToken(string userName)
        {
            var token = Guid.NewGuid().ToString("N");
            DataAccess.Execute("UPDATE \"WebPagesMembership\" SET \"PasswordVerificationToken\" = @token WHERE \"UserId\" = @userId",
                new { token, userId = GetUserId(userName) });
            return token;
        }

        /// <summary>
        /// Any stored token resets the password here, with no expiry check as WebSecurity makes.
        /// </summary>
        public static bool ResetPassword(string passwordResetToken, string newPassword)
        {
            return DataAccess.Execute("UPDATE \"WebPagesMembership\" SET \"Password\" = @password, \"PasswordChangedDate\" = now(), " +
                "\"PasswordVerificationToken\" = NULL WHERE \"PasswordVerificationToken\" = @passwordResetToken",
                new { passwordResetToken, password = MemebrshipManager.GenerateHashedSHA256(newPassword) }) == 1;
        }

        public static bool ChangePassword(string userName, string currentPassword, string newPassword)
        {
            return DataAccess.Execute("UPDATE \"WebPagesMembership\" SET \"Password\" = @newPassword, \"PasswordChangedDate\" = now() " +
                "WHERE \"UserId\" = @userId AND \"Password\" = @currentPassword",
                new
                {
                    userId = GetUserId(userName),
                    currentPassword = MemebrshipManager.GenerateHashedSHA256(currentPassword),
                    newPassword = MemebrshipManager.GenerateHashedSHA256(newPassword)
                }) == 1;
        }
    }
}
