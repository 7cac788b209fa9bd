using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace SOLRANEX.Security
{
    public static class SecureHash
    {
        /// <summary>
        /// HMAC-SHA256 of the data with the secret key, as upper-case hex
        /// </summary>
        public static string GenerateSecureHash(string data, string secretKey)
        {
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secretKey ?? string.Empty)))
            {
                return string.Concat(hmac.ComputeHash(Encoding.UTF8.GetBytes(data ?? string.Empty)).Select(b => b.ToString("X2")));
            }
        }
    }
}
