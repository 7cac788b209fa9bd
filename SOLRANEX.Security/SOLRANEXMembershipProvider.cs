/*
 * Decides sign-in for the System.Web.Security membership API. It hashes the supplied password,
 * then counts joined membership and profile rows whose user name matches without regard to case
 * and whose stored password equals that hash. The fixed property values describe that scheme to
 * callers. Every method other than ValidateUser throws NotSupportedException, so a caller can
 * check credentials but cannot create, read, change or list users through this provider.
 */
using System;
using System.Web.Security;
using Framework.Manager;
using SOLRANEX.DBHelper;

namespace SOLRANEX.Security
{
    /// <summary>
    /// The membership provider of System.Web.Security over the platform's tables: a user is valid when the SHA-256
    /// hash of the password given is the one kept for it. Members the platform does not call are not supported
    /// </summary>
    public class SOLRANEXMembershipProvider : WebMatrix.WebData.SimpleMembershipProvider
    {
        /// <summary>
        /// Returns true only when exactly one row matches. Zero rows, from an unknown name or a
        /// wrong password, give false. Two or more rows also give false: if profiles named "Ann"
        /// and "ann" both exist with the same stored hash, lower() makes both match and the count
        /// is 2.
        /// </summary>
        public override bool ValidateUser(string username, string password)
        {
            // The user name and the hashed password are bound as query parameters rather than
            // concatenated into the SQL. The Password column must hold the output of the same hash
            // function, so changing the hashing makes every stored password stop matching.
            return DataAccess.QueryFirst<int>(
                "SELECT count(*) FROM \"WebPagesMembership\" m JOIN \"UserProfile\" u ON u.\"UserId\" = m.\"UserId\" " +
                "WHERE lower(u.\"UserName\") = lower(@username) AND m.\"Password\" = @password",
                new { username, password = MemebrshipManager.GenerateHashedSHA256(password) }) == 1;
        }

        /// <summary>
        /// Kept only as set. No query in this class reads it, so it does not separate users by
        /// application.
        /// </summary>
        public override string ApplicationName { get; set; }
        public override bool EnablePasswordReset => true;
        public override bool EnablePasswordRetrieval => false;
        public override int MaxInvalidPasswordAttempts => 0;
        public override int MinRequiredNonAlphanumericCharacters => 0;
        public override int MinRequiredPasswordLength => 1;
        public override int PasswordAttemptWindow => 0;
        /// <summary>
        /// Reports Hashed to agree with ValidateUser, which compares hashes and never reads a clear
        /// password back.
        /// </summary>
        public override MembershipPasswordFormat PasswordFormat => MembershipPasswordFormat.Hashed;
        public override string PasswordStrengthRegularExpression => string.Empty;
        public override bool RequiresQuestionAndAnswer => false;
        public override bool RequiresUniqueEmail => false;
        public override bool ChangePassword(string username, string oldPassword, string newPassword) => throw new NotSupportedException();
        public override bool ChangePasswordQuestionAndAnswer(string username, string password, string newPasswordQuestion, string newPasswordAnswer) => throw new NotSupportedException();
        public override MembershipUser CreateUser(string username, string password, string email, string passwordQuestion, string passwordAnswer, bool isApproved, object providerUserKey, out MembershipCreateStatus status) => throw new NotSupportedException();
        public override bool DeleteUser(string username, bool deleteAllRelatedData) => throw new NotSupportedException();
        public override MembershipUserCollection FindUsersByEmail(string emailToMatch, int pageIndex, int pageSize, out int totalRecords) => throw new NotSupportedException();
        public override MembershipUserCollection FindUsersByName(string usernameToMatch, int pageIndex, int pageSize, out int totalRecords) => throw new NotSupportedException();
        public override MembershipUserCollection GetAllUsers(int pageIndex, int pageSize, out int totalRecords) => throw new NotSupportedException();
        public override int GetNumberOfUsersOnline() => throw new NotSupportedException();
        public override string GetPassword(string username, string answer) => throw new NotSupportedException();
        public override MembershipUser GetUser(string username, bool userIsOnline) => throw new NotSupportedException();
        public override MembershipUser GetUser(object providerUserKey, bool userIsOnline) => throw new NotSupportedException();
        public override string GetUserNameByEmail(string email) => throw new NotSupportedException();
        public override string ResetPassword(string username, string answer) => throw new NotSupportedException();
        public override bool UnlockUser(string userName) => throw new NotSupportedException();
        public override void UpdateUser(MembershipUser user) => throw new NotSupportedException();
    }
}
