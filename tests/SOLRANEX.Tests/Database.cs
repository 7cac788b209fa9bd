using System;
using System.Runtime.CompilerServices;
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
            // the rows that the program caches on first use (CacheManager: states, category codes) are there before the host or a test reads them
            DataAccess.Execute("INSERT INTO \"State\" (\"Name\") SELECT 'Cairo' WHERE NOT EXISTS (SELECT 1 FROM \"State\"); " +
                "INSERT INTO \"MerchantCategoryCode\" (\"Id\", \"CatName\") SELECT v.id, v.name FROM (VALUES (5812, 'Restaurants'), (5942, 'Book Stores')) AS v(id, name) " +
                "WHERE NOT EXISTS (SELECT 1 FROM \"MerchantCategoryCode\" c WHERE c.\"Id\" = v.id)");
            GlobalConfiguration.Configuration.UseMemoryStorage();
        }

        /// <summary>
        /// The test classes run side by side from the start: the schema is applied once, before any of them touches the database
        /// </summary>
        [ModuleInitializer]
        internal static void BeforeAnyTest()
        {
            RuntimeHelpers.RunClassConstructor(typeof(Database).TypeHandle);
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

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// The compiler's module initializer attribute, which .NET Framework 4.8 does not declare
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
