using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SOLRANEX.ISOEngine
{
    /// <summary>
    /// An ISO 8583 message: its type and its fields by number. As text it is the type, the bitmap (hex, with the
    /// secondary bitmap where a field above 64 is set) and the fields: fixed ones at their length, the others LLVAR
    /// </summary>
    public class IsoMessage
    {
        /// <summary>
        /// Lengths of the fixed fields; a field not named here carries its length in two digits before it
        /// </summary>
        internal static readonly Dictionary<int, int> FixedLengths = new Dictionary<int, int>
        {
            { 3, 6 }, { 4, 12 }, { 7, 10 }, { 11, 6 }, { 12, 6 }, { 13, 4 }, { 37, 12 }, { 38, 6 }, { 39, 2 }, { 41, 8 }, { 42, 15 }, { 49, 3 }, { 70, 3 }
        };

        public string TypeStr { get; set; }

        public SortedDictionary<int, string> Fields { get; } = new SortedDictionary<int, string>();

        public object GetObjectValue(ISOFields field)
        {
            string value;
            return Fields.TryGetValue((int)field, out value) ? value : null;
        }

        public void SetValue(ISOFields field, string value)
        {
            Fields[(int)field] = value;
        }

        /// <summary>
        /// The message's ASCII bytes as they go on the wire: after the message's length in four digits
        /// </summary>
        public byte[] GetBytes()
        {
            var text = ToString();
            // The prefix counts the text's characters, which equal its ASCII bytes: a
            // 120-character text goes out as "0120" followed by the text.
            return System.Text.Encoding.ASCII.GetBytes(text.Length.ToString("0000") + text);
        }

        public override string ToString()
        {
            // Any field above 64 needs the secondary bitmap, flagged by the first bit, and the
            // bitmap then holds 128 bits.
            var secondary = Fields.Keys.Any(k => k > 64);
            var bits = new bool[secondary ? 128 : 64];
            bits[0] = secondary;
            foreach (var key in Fields.Keys)
            {
                // Field n sets bit n-1, so keys must lie in 1..64, or in 1..128 when the secondary
                // bitmap is present.
                bits[key - 1] = true;
            }
            var text = new StringBuilder(TypeStr);
            // Each group of four bits becomes one hex digit, first bit highest: fields 3, 4 and 11
            // give "3020000000000000".
            for (var i = 0; i < bits.Length; i += 4)
            {
                text.Append(((bits[i] ? 8 : 0) | (bits[i + 1] ? 4 : 0) | (bits[i + 2] ? 2 : 0) | (bits[i + 3] ? 1 : 0)).ToString("X"));
            }
            // SortedDictionary yields the fields in ascending number, the same order the bitmap
            // lists them.
            foreach (var field in Fields)
            {
                int length;
                // Fixed fields are zero-padded on the left and cut to their length (field 4 "100"
                // gives "000000000100"). Other fields keep at most 99 characters.
                text.Append(FixedLengths.TryGetValue(field.Key, out length) ? field.Value.PadLeft(length, '0').Substring(0, length) : Math.Min(field.Value.Length, 99).ToString("00") + field.Value.Substring(0, Math.Min(field.Value.Length, 99)));
            }
            return text.ToString();
        }
    }
}
