/*
 * Reads and adds user-role pairs in UsersInRoles, turning each user name into its UserId through
 * one shared subquery. As a result, names match without regard to case for both reading and
 * writing. IsUserInRole is built on GetRolesForUser, and the remaining role operations throw
 * NotSupportedException.
 */
using System;
using System.Linq;
using System.Web.Security;
using SOLRANEX.DBHelper;

namespace SOLRANEX.Security
{
    /// <summary>
    /// The role provider of System.Web.Security over the table UsersInRoles. Members the platform does not call are not supported
    /// </summary>
    public class SOLRANEXRoleProvider : RoleProvider
    {
        /// <summary>
        /// The enclosing query must supply a parameter named userName. For an unknown name the
        /// subquery yields NULL, which equals no UserId, so GetRolesForUser then returns an empty
        /// array.
        /// </summary>
        private const string UserIdOf = "(SELECT \"UserId\" FROM \"UserProfile\" WHERE lower(\"UserName\") = lower(@userName))";

        public override string[] GetRolesForUser(string username)
        {
            return DataAccess.Query<string>("SELECT \"RoleName\" FROM \"UsersInRoles\" WHERE \"UserId\" = " + UserIdOf, new { userName = username }).ToArray();
        }

        public override void AddUsersToRoles(string[] usernames, string[] roleNames)
        {
            foreach (var userName in usernames)
            {
                foreach (var roleName in roleNames)
                {
                    // Runs one separate insert per user and role pair; for example, 2 users and 3
                    // roles give 6 Execute calls. No check for an existing pair is made here.
                    DataAccess.Execute("INSERT INTO \"UsersInRoles\" (\"UserId\", \"RoleName\") SELECT " + UserIdOf + ", @roleName", new { userName, roleName });
                }
            }
        }

        public override bool IsUserInRole(string username, string roleName)
        {
            // Loads every role of the user and compares with string equality, which is
            // case-sensitive: a stored "Admin" does not match "admin".
            return GetRolesForUser(username).Contains(roleName);
        }

        public override string ApplicationName { get; set; }
        public override void CreateRole(string roleName) => throw new NotSupportedException();
        public override bool DeleteRole(string roleName, bool throwOnPopulatedRole) => throw new NotSupportedException();
        public override string[] FindUsersInRole(string roleName, string usernameToMatch) => throw new NotSupportedException();
        public override string[] GetAllRoles() => throw new NotSupportedException();
        public override string[] GetUsersInRole(string roleName) => throw new NotSupportedException();
        public override void RemoveUsersFromRoles(string[] usernames, string[] roleNames) => throw new NotSupportedException();
        public override bool RoleExists(string roleName) => throw new NotSupportedException();
    }
}
