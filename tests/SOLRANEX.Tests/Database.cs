using System;
using System.Runtime.CompilerServices;
using Common.DbPropertyLayer;
using Hangfire;
using Hangfire.MemoryStorage;
using SOLRANEX.DBHelper;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: Xunit.TestFramework("SOLRANEX.Tests.SchemaFirst", "SOLRANEX.Tests")]

namespace SOLRANEX.Tests
{
    /// <summary>
    /// xunit's framework, which applies the schema before any test runs: the test classes run side by side from the start
    /// </summary>
    public class SchemaFirst : XunitTestFramework
    {
        public SchemaFirst(IMessageSink messageSink) : base(messageSink)
        {
            RuntimeHelpers.RunClassConstructor(typeof(Database).TypeHandle);
        }
    }

    /// <summary>
    /// The schema applied as the host applies it, Hangfire storage for the jobs the operations enqueue, and signed-in users
    /// </summary>
    public static class Database
    {
        static Database()
        {
            SchemaManager.EnsureSchema();
            // the rows that the program caches on first use (CacheManager: states, category codes) are there before the host or a test reads them
            DataAccess.Execute("INSERT INTO \"State\" (\"Name\") SELECT 'Cairo' WHERE NOT EXISTS (SELECT 1 FROM \"State\"); " +
                "INSERT INTO \"MerchantCategoryCode\" (\"Id\", \"CatName\") SELECT v.id, v.name FROM (VALUES (5812, 'Restaurants'), (5942, 'Book Stores')) AS v(id, name) " +
                "WHERE NOT EXISTS (SELECT 1 FROM \"MerchantCategoryCode\" c WHERE c.\"Id\" = v.id)");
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
