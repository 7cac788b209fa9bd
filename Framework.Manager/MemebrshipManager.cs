using System.Linq;
using System.Security.Cryptography;
using System.Text;
using SOLRANEX.DBHelper;

namespace Framework.Manager
{
    public static class MemebrshipManager
    {
        private const string PasswordCharacters = "ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnpqrstuvwxyz23456789";

        /// <summary>
        /// The SHA-256 hash of a password as lower-case hex; passwords are kept and compared only as this hash
        /// </summary>
        public static string GenerateHashedSHA256(string password)
        {
            using (var sha = SHA256.Create())
            {
                return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(password ?? string.Empty)).Select(b => b.ToString("x2")));
            }
        }

        public static bool IsNewPasswordExistInPasswordsHistory(string hashedPassword, int userId)
        {
            return DataAccess.QueryFirst<int>("SELECT count(*) FROM \"UserPasswordHistory\" WHERE \"UserId\" = @userId AND \"UserPassword\" = @hashedPassword",
                new { userId, hashedPassword }) > 0;
        }

        /// <summary>
        /// A random password of ten letters and digits, with an upper-case letter, a lower-case letter, a digit and a symbol
        /// </summary>
        public static string GeneratePassword()
        {
            var bytes = new byte[7];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(bytes);
            }
            return "A" + new string(bytes.Select(b => PasswordCharacters[b % PasswordCharacters.Length]).ToArray()) + "a1@";
        }
    }
}
