using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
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
            // Running Database's static constructor here readies the schema and the in-memory
            // Hangfire storage before the first test class starts, not inside whichever test first
            // touches Database.
            RuntimeHelpers.RunClassConstructor(typeof(Database).TypeHandle);
            // Mono makes the default encoding (each WebClient asks for it) unguarded on its first use: classes that made their
            // first WebClients at the same time failed with a NullReferenceException in Encoding.GetEncoding
            System.Text.Encoding.Default.GetHashCode();
        }
    }

    /// <summary>
    /// The schema applied as the host applies it, Hangfire storage for the jobs the operations enqueue, signed-in users, and the wait for a payment's balance
    /// </summary>
    public static class Database
    {
        static Database()
        {
            SchemaManager.EnsureSchema();
            // Jobs the operations enqueue live only in this process's memory.
            GlobalConfiguration.Configuration.UseMemoryStorage();
        }

        /// <summary>A state of Egypt that the schema seeds</summary>
        public static long SeededState(string name)
        {
            // If the name repeats, the lowest Id is taken, so every call answers the same row.
            return DataAccess.QueryFirst<long>("SELECT \"Id\" FROM \"State\" WHERE \"Name\" = @name AND \"CountryId\" = 818 ORDER BY \"Id\" LIMIT 1", new { name });
        }

        /// <summary>
        /// Waits until the merchant's approved payments have left its running balance and stand in its AMS balance (amsBalance, with what else is to be
        /// stored): ShadowBalanceSuccess does the two in separate tasks, and a refund, void or reversal sent between them is refused for insufficient funds
        /// </summary>
        public static void Kept(int merchantRefId, decimal amsBalance, Func<bool> stored = null)
        {
            // Up to 40 checks 250 ms apart, about 10 seconds. The sleep follows every failed
            // check, the last included. When the balance never settles, the method returns without
            // throwing.
            for (var i = 0; i < 40; i++, Thread.Sleep(250))
            {
                var balance = ShadowBalanceDBHelper.GetMerchantBalance(merchantRefId).Single();
                // stored is called only once both balances match.
                if (balance.shadowBalance == 0 && balance.amsBalance == amsBalance && (stored == null || stored()))
                {
                    return;
                }
            }
        }

        private static int requests;

        /// <summary>
        /// A terminal's local time for its next request: the time to the second and a count, new for each request (ExecuteTransaction
        /// refuses a terminal's request whose local time an earlier one had: a random ending made two sales of a second collide)
        /// </summary>
        public static string LocalTime()
        {
            // Twelve digits of time and then three of the count, so the count wraps every 1000
            // requests (the 1001st ends in 001). Interlocked keeps test classes running side by
            // side from drawing the same count.
            return DateTime.Now.ToString("yyMMddHHmmss") + (Interlocked.Increment(ref requests) % 1000).ToString("D3");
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
            // Insert answers the generated UserId column, which the signed-in user is known by.
            user.UserId = (int)DataAccess.Insert(user, "UserId");
            return user;
        }
    }
}
