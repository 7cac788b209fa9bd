/*
 * Encrypts and decrypts UTF-8 text with the RC4 stream cipher and carries the ciphertext as
 * Base64. Apply does both directions, because XOR with the same keystream undoes itself. The key
 * is read from configuration on each call, with a fixed fallback when the setting is absent.
 */
using System;
using System.Configuration;
using System.Text;

namespace SOLRANEX.Security
{
    /// <summary>
    /// RC4 stream cipher over UTF-8 text, Base64 outside; the key is the setting "RC4EncryptionKey"
    /// </summary>
    public static class RC4DataEncryption
    {
        private static byte[] Key
        {
            get { return Encoding.UTF8.GetBytes(ConfigurationManager.AppSettings["RC4EncryptionKey"] ?? "SOLRANEX"); }
        }

        public static string EncryptData(string data)
        {
            return data == null ? null : Convert.ToBase64String(Apply(Key, Encoding.UTF8.GetBytes(data)));
        }

        public static string DecryptData(string data)
        {
            // Null or empty input is returned unchanged, and encrypting an empty string yields an
            // empty string, so the pair round-trips.
            return string.IsNullOrEmpty(data) ? data : Encoding.UTF8.GetString(Apply(Key, Convert.FromBase64String(data)));
        }

        private static byte[] Apply(byte[] key, byte[] data)
        {
            var s = new byte[256];
            for (int i = 0; i < 256; i++)
            {
                s[i] = (byte)i;
            }
            // This is the key scheduling step: it permutes the identity table with the key bytes,
            // repeating the key cyclically over the 256 positions.
            for (int i = 0, j = 0; i < 256; i++)
            {
                j = (j + s[i] + key[i % key.Length]) & 255;
                var t = s[i]; s[i] = s[j]; s[j] = t;
            }
            var output = new byte[data.Length];
            for (int n = 0, i = 0, j = 0; n < data.Length; n++)
            {
                i = (i + 1) & 255;
                j = (j + s[i]) & 255;
                var t = s[i]; s[i] = s[j]; s[j] = t;
                // Each output byte is the input byte XORed with the next keystream byte, so the
                // output is as long as the input.
                output[n] = (byte)(data[n] ^ s[(s[i] + s[j]) & 255]);
            }
            return output;
        }
    }
}
