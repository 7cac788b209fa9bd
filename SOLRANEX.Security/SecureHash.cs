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
                // Each of the 32 hash bytes becomes two upper-case hex digits, so a result is
                // always 64 characters.
                return string.Concat(hmac.ComputeHash(Encoding.UTF8.GetBytes(data ?? string.Empty)).Select(b => b.ToString("X2")));
            }
        }

        /// <summary>
        /// Whether two hashes are equal, in a time that does not tell how much of them matched
        /// </summary>
        public static bool FixedTimeEquals(string a, string b)
        {
            if (a == null || b == null)
            {
                return false;
            }
            // Seeding with the length XOR makes different lengths unequal, and the loop never
            // exits early. The comparison is case-sensitive.
            int diff = a.Length ^ b.Length;
            for (int i = 0; i < a.Length && i < b.Length; i++)
            {
                diff |= a[i] ^ b[i];
            }
            return diff == 0;
        }
    }
}
