/*
 * Links a user id to a role by the role's name.
 */
namespace Common.DbPropertyLayer
{
    public class UsersInRoles
    {
        public long Id { get; set; }
        public int UserId { get; set; }
        public string RoleName { get; set; }
    }
}
