/*
 * Encrypts and decrypts UTF-8 text with RC5 on 32-bit words, 12 rounds and a 16-byte key, chaining
 * 8-byte blocks and carrying the result as Base64. Both directions rebuild the 26-word table with
 * Schedule from the configured key on each call. Write stores a block's two words back in place,
 * so the buffer holds the output as the loop advances.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Text;

namespace SOLRANEX.Security
{
    /// <summary>
    /// RC5-32/12/16 in CBC mode with PKCS7 padding over UTF-8 text, Base64 outside; the key is the setting "RC5EncryptionKey".
    /// Used for the requests and responses kept in the communication logs
    /// </summary>
    public static class RC5DataEncryption
    {
        private const int Rounds = 12;
        private const uint P32 = 0xB7E15163, Q32 = 0x9E3779B9;

        public static string EncryptData(string data)
        {
            if (data == null)
            {
                return null;
            }
            var plain = Encoding.UTF8.GetBytes(data);
            // The pad length runs from 1 to 8, and every pad byte holds that length. For example,
            // 13 bytes get three bytes of 3 to make 16, while 16 bytes get a whole extra block of
            // 8s. Decryption can therefore always read the count from the last byte.
            var pad = 8 - plain.Length % 8;
            var buffer = plain.Concat(Enumerable.Repeat((byte)pad, pad)).ToArray();
            var s = Schedule();
            // The chain starts from zero, so the first block goes in without an XOR offset; each
            // later block is XORed with the previous ciphertext block.
            uint prevA = 0, prevB = 0;
            for (int i = 0; i < buffer.Length; i += 8)
            {
                uint a = BitConverter.ToUInt32(buffer, i) ^ prevA, b = BitConverter.ToUInt32(buffer, i + 4) ^ prevB;
                a += s[0]; b += s[1];
                for (int r = 1; r <= Rounds; r++)
                {
                    a = Rotl(a ^ b, (int)(b & 31)) + s[2 * r];
                    b = Rotl(b ^ a, (int)(a & 31)) + s[2 * r + 1];
                }
                Write(buffer, i, a, b);
                prevA = a; prevB = b;
            }
            return Convert.ToBase64String(buffer);
        }

        public static string DecryptData(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return data;
            }
            var buffer = Convert.FromBase64String(data);
            var s = Schedule();
            uint prevA = 0, prevB = 0;
            for (int i = 0; i < buffer.Length; i += 8)
            {
                uint a = BitConverter.ToUInt32(buffer, i), b = BitConverter.ToUInt32(buffer, i + 4);
                // The ciphertext words are kept before the block is overwritten, because the next
                // block's XOR needs them.
                uint cipherA = a, cipherB = b;
                for (int r = Rounds; r >= 1; r--)
                {
                    b = Rotr(b - s[2 * r + 1], (int)(a & 31)) ^ a;
                    a = Rotr(a - s[2 * r], (int)(b & 31)) ^ b;
                }
                b -= s[1]; a -= s[0];
                Write(buffer, i, a ^ prevA, b ^ prevB);
                prevA = cipherA; prevB = cipherB;
            }
            // Drops as many trailing bytes as the last byte's value, which removes the padding
            // that EncryptData added.
            return Encoding.UTF8.GetString(buffer, 0, buffer.Length - buffer[buffer.Length - 1]);
        }

        private static uint[] Schedule()
        {
            // The key text is padded with spaces or cut to 16 characters, and only the first 16
            // UTF-8 bytes are read.
            var key = Encoding.UTF8.GetBytes((ConfigurationManager.AppSettings["RC5EncryptionKey"] ?? "SOLRANEX-RC5-KEY").PadRight(16).Substring(0, 16));
            var l = new uint[4];
            // Packs the bytes into four little-endian words. Because the loop runs downward, byte
            // 0 is shifted in last and lands in the lowest byte of word 0.
            for (int i = 15; i >= 0; i--)
            {
                l[i / 4] = (l[i / 4] << 8) + key[i];
            }
            var s = new uint[2 * Rounds + 2];
            s[0] = P32;
            for (int i = 1; i < s.Length; i++)
            {
                s[i] = s[i - 1] + Q32;
            }
            uint a = 0, b = 0;
            for (int k = 0, i = 0, j = 0; k < 3 * s.Length; k++)
            {
                a = s[i] = Rotl(s[i] + a + b, 3);
                b = l[j] = Rotl(l[j] + a + b, (int)((a + b) & 31));
                i = (i + 1) % s.Length;
                j = (j + 1) % l.Length;
            }
            return s;
        }

        private static void Write(byte[] buffer, int offset, uint a, uint b)
        {
            BitConverter.GetBytes(a).CopyTo(buffer, offset);
            BitConverter.GetBytes(b).CopyTo(buffer, offset + 4);
        }

        private static uint Rotl(uint x, int n)
        {
            // Masking keeps the right shift within 0 to 31; for n = 0 both halves equal x, so x
            // comes back unchanged.
            return (x << n) | (x >> ((32 - n) & 31));
        }

        private static uint Rotr(uint x, int n)
        {
            return (x >> n) | (x << ((32 - n) & 31));
        }
    }
}
