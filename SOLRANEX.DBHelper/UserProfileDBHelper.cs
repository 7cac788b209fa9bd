using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Common.Message.UserMessages;

namespace SOLRANEX.DBHelper
{
    public static class UserProfileDBHelper
    {
        public static UserProfile GetUserProfile(long userId, bool isActiveOnly = false)
        {
            return DataAccess.QueryFirst<UserProfile>("SELECT * FROM \"UserProfile\" WHERE \"UserId\" = @userId", new { userId });
        }

        public static UserProfile GetUserProfileByUserName(string userName)
        {
            return DataAccess.QueryFirst<UserProfile>("SELECT * FROM \"UserProfile\" WHERE lower(\"UserName\") = lower(@userName)", new { userName });
        }

        public static UserProfile GetUserProfileByUserNameForgotPassword(string userName)
        {
            return GetUserProfileByUserName(userName);
        }

        /// <summary>
        /// Inserts a new profile, or updates the one with the given user id; returns the user id.
        /// The sign-in data (session, online) is saved by SaveUserProfileLoginData alone, the API token's (token, expiry, key) by UserApiLogin alone
        /// </summary>
        public static int SaveUserProfile(UserProfile profile)
        {
            return profile.UserId = (int)DataAccess.Save(profile, "UserId", "CurrentSessionId", "IsOnline", "ApiAuthToken", "ApiAuthTokenExpireTime", "SecureHashKey");
        }

        /// <summary>
        /// Records a sign-in (the new session id) or a sign-out (no session)
        /// </summary>
        public static void SaveUserProfileLoginData(int userId, string sessionId, bool isOnline, string fbToken = null, bool isMobile = false)
        {
            DataAccess.Execute("UPDATE \"UserProfile\" SET \"CurrentSessionId\" = @sessionId, \"IsOnline\" = @isOnline, " +
                "\"LastActivityDate\" = CASE WHEN @isOnline THEN now() ELSE \"LastActivityDate\" END WHERE \"UserId\" = @userId",
                new { userId, sessionId, isOnline });
        }

        public static int AcivateUser(int userId, long status)
        {
            DataAccess.Execute("UPDATE \"UserProfile\" SET \"Status\" = @status WHERE \"UserId\" = @userId", new { userId, status });
            return userId;
        }

        public static string GetUserRole(int userId)
        {
            return DataAccess.QueryFirst<string>("SELECT \"RoleName\" FROM \"UsersInRoles\" WHERE \"UserId\" = @userId", new { userId });
        }

        public static List<UserProfile> SearchUsers(SearchUserReq request, int permission)
        {
            return DataAccess.Query<UserProfile>(
                "SELECT * FROM \"UserProfile\" WHERE (@UserName::text IS NULL OR \"UserName\" ILIKE '%' || @UserName::text || '%') AND (@BankId::bigint IS NULL OR \"BankId\" = @BankId::bigint) ORDER BY \"UserName\"",
                new { request.UserName, BankId = request.BankId });
        }

        /// <summary>
        /// One page of the users found, each row carrying the total count of the search
        /// </summary>
        public static List<UserProfile> SearchUsersGrid(SearchUserReq request, int permission)
        {
            var users = SearchUsers(request, permission);
            var pageSize = request.PageSize > 0 ? request.PageSize : users.Count;
            var page = users.GetRange(System.Math.Min(request.PageIndex * pageSize, users.Count),
                System.Math.Max(0, System.Math.Min(pageSize, users.Count - request.PageIndex * pageSize)));
            page.ForEach(u => u.TotalCount = users.Count);
            return page;
        }

        /// <summary>
        /// The terminal's (not deleted) users
        /// </summary>
        public static List<UserProfile> GetTerminalUserProfiles(long nodeId)
        {
            return DataAccess.Query<UserProfile>("SELECT * FROM \"UserProfile\" WHERE \"TerminalNodeId\" = @nodeId AND NOT \"IsDeleted\" ORDER BY \"UserId\"", new { nodeId });
        }

        /// <summary>
        /// The user of the name, deleted or not
        /// </summary>
        public static UserProfile GetUserProfileByUserNameDeletedORNot(string newUserName)
        {
            return DataAccess.QueryFirst<UserProfile>("SELECT * FROM \"UserProfile\" WHERE lower(\"UserName\") = lower(@newUserName)", new { newUserName });
        }

        /// <summary>
        /// The user of the name, deleted or not
        /// </summary>
        public static UserProfile GetUserProfileWithDeletedByUserName(string userName)
        {
            return GetUserProfileByUserNameDeletedORNot(userName);
        }

        /// <summary>
        /// The merchant's users that are not deleted
        /// </summary>
        public static List<UserProfile> GetMerchantUserProfiles(int merchantRefId)
        {
            return DataAccess.Query<UserProfile>("SELECT * FROM \"UserProfile\" WHERE \"MerchantRefId\" = @merchantRefId AND NOT \"IsDeleted\" ORDER BY \"UserId\"", new { merchantRefId });
        }

        /// <summary>
        /// Marks the merchant's users deleted
        /// </summary>
        public static void DeleteUserByMerchant(int merchantRefId)
        {
            DataAccess.Execute("UPDATE \"UserProfile\" SET \"IsDeleted\" = true WHERE \"MerchantRefId\" = @merchantRefId", new { merchantRefId });
        }

        public static string GetSecureHashKeyByUserId(int userId)
        {
            return DataAccess.QueryFirst<string>("SELECT \"SecureHashKey\" FROM \"UserProfile\" WHERE \"UserId\" = @userId", new { userId });
        }

        /// <summary>
        /// The user signed in to the API with the token
        /// </summary>
        public static UserProfile GetUserProfileByApiAuthToken(string authHeader)
        {
            return DataAccess.QueryFirst<UserProfile>("SELECT * FROM \"UserProfile\" WHERE \"ApiAuthToken\" = @authHeader", new { authHeader });
        }

        public static bool IsUserApiTokenExpired(int userId, DateTime now)
        {
            return DataAccess.QueryFirst<bool>("SELECT COALESCE(\"ApiAuthTokenExpireTime\" < @now, true) FROM \"UserProfile\" WHERE \"UserId\" = @userId", new { userId, now });
        }

        /// <summary>
        /// Keeps the user's API token, its expiry and secret key; without a token the user is signed out of the API
        /// </summary>
        public static void UserApiLogin(int userId, string authHeader = null, DateTime? authTokenExpireTime = null, string secretKey = null)
        {
            DataAccess.Execute("UPDATE \"UserProfile\" SET \"ApiAuthToken\" = @authHeader, \"ApiAuthTokenExpireTime\" = @authTokenExpireTime, " +
                "\"SecureHashKey\" = COALESCE(@secretKey, \"SecureHashKey\") WHERE \"UserId\" = @userId", new { userId, authHeader, authTokenExpireTime, secretKey });
        }

        /// <summary>
        /// The terminal's first (not deleted) user
        /// </summary>
        public static UserProfile GetUserProfileByTerminalNodeId(int nodeId)
        {
            return DataAccess.QueryFirst<UserProfile>("SELECT * FROM \"UserProfile\" WHERE \"TerminalNodeId\" = @nodeId AND NOT \"IsDeleted\" ORDER BY \"UserId\" LIMIT 1", new { nodeId });
        }
    }
}
