using System;
using Common.DbPropertyLayer;
using Hangfire;
using Hangfire.MemoryStorage;
using SOLRANEX.DBHelper;

namespace SOLRANEX.Tests
{
    /// <summary>
    /// The schema applied as the host applies it, Hangfire storage for the jobs the operations enqueue, and signed-in users
    /// </summary>
    public static class Database
    {
        static Database()
        {
            SchemaManager.EnsureSchema();
            GlobalConfiguration.Configuration.UseMemoryStorage();
        }

        public static UserProfile SignedInUser(DateTime? lastActivity = null)
        {
            var user = new UserProfile
            {
                UserName = "user-" + Guid.NewGuid().ToString("N").Substring(0, 8),
                UserType = "Admin",
                CurrentSessionId = Guid.NewGuid().ToString(),
                LastActivityDate = lastActivity ?? DateTime.Now
            };
            user.UserId = (int)DataAccess.Insert(user, "UserId");
            return user;
        }
    }
}
