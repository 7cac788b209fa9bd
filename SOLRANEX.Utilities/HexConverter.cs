/*
 * Converts bytes to uppercase hex with no separators, and back again, two hex digits per byte.
 */
using System;
using System.Linq;

namespace SOLRANEX.Utilities
{
    /// <summary>
    /// Bytes to and from their hex text
    /// </summary>
    public static class HexConverter
    {
        public static string ByteArrayToString(byte[] bytes)
        {
            return bytes == null ? null : BitConverter.ToString(bytes).Replace("-", string.Empty);
        }

        public static byte[] StringToByteArray(string hex)
        {
            // The integer division drops an odd trailing digit, e.g. "ABC" gives the single byte
            // 0xAB.
            return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
        }
    }
}
