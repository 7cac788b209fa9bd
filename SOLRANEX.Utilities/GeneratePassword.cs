/*
 * Builds a password from a fixed alphabet using a cryptographic random source. Each picked
 * character is removed from the pool, so none repeats.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace SOLRANEX.Utilities
{
    public static class GeneratePassword
    {
        /// <summary>
        /// A random password of letters and digits, no character in it twice
        /// </summary>
        public static string GeneratePasswordWithNotRepeat(int length)
        {
            // The alphabet has 56 characters and leaves out I, O, l, o, 0 and 1.
            var characters = new StringBuilder("ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnpqrstuvwxyz23456789");
            var password = new StringBuilder();
            var bytes = new byte[4];
            using (var random = RandomNumberGenerator.Create())
            {
                while (password.Length < length)
                {
                    random.GetBytes(bytes);
                    // The random 32-bit value modulo the count still left gives the index, e.g.
                    // 1000 with 56 left picks index 48.
                    var index = (int)(BitConverter.ToUInt32(bytes, 0) % (uint)characters.Length);
                    password.Append(characters[index]);
                    // Removing the chosen character shrinks the pool by one each round, which is
                    // what keeps characters from repeating.
                    characters.Remove(index, 1);
                }
            }
            return password.ToString();
        }
    }
}
