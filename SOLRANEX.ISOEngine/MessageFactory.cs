/*
 * Parses the ASCII text of an ISO 8583 message into an IsoMessage: a four-character type, a
 * hexadecimal bitmap of 16 or 32 characters, then each present field in bitmap order. A field
 * listed in IsoMessage.FixedLengths is read at that length; any other field starts with a
 * two-digit length.
 */
using System;
using System.Text;
using Common.Constants;

namespace SOLRANEX.ISOEngine
{
    /// <summary>
    /// Reads ISO 8583 messages written as IsoMessage writes them
    /// </summary>
    public class MessageFactory
    {
        public static MessageFactory Instance { get; } = new MessageFactory();

        /// <summary>
        /// The message in the bytes; where withLengthHeader, they begin with the message's length in four digits
        /// </summary>
        public IsoMessage ParseMessage(byte[] data, MessageFormat format, bool withLengthHeader)
        {
            var text = Encoding.ASCII.GetString(data);
            var position = withLengthHeader ? 4 : 0;
            var message = new IsoMessage { TypeStr = text.Substring(position, 4) };
            position += 4;
            var bitmap = text.Substring(position, 16);
            position += 16;
            // The high bit of the first hex digit flags a secondary bitmap. For example, a first
            // digit of 'F' gives 15 & 8 = 8, so 16 more hex digits follow.
            if ((Convert.ToInt32(bitmap.Substring(0, 1), 16) & 8) != 0)
            {
                bitmap += text.Substring(position, 16);
                position += 16;
            }
            for (var field = 2; field <= bitmap.Length * 4; field++)
            {
                // For field 11, this reads hex digit (11-1)/4 = 2 with mask 8 >> ((11-1) % 4) = 2.
                if ((Convert.ToInt32(bitmap.Substring((field - 1) / 4, 1), 16) & (8 >> ((field - 1) % 4))) == 0)
                {
                    continue;
                }
                int length;
                if (!IsoMessage.FixedLengths.TryGetValue(field, out length))
                {
                    // A variable field's length has two digits, so such a field holds at most 99
                    // characters.
                    length = int.Parse(text.Substring(position, 2));
                    position += 2;
                }
                message.Fields[field] = text.Substring(position, length);
                position += length;
            }
            return message;
        }
    }
}
