/*
 * Newtonsoft.Json converter that writes a stream's bytes as a Base64 string and reads such a
 * string back into a new MemoryStream.
 */
using System;
using System.IO;
using Newtonsoft.Json;

namespace SOLRANEX.Utilities
{
    public class StreamStringConverter : JsonConverter
    {
        static Type AllowedType = typeof(Stream);
        public override bool CanConvert(Type objectType)
        {
            // This is an exact type match, so only members declared as Stream are handled, not
            // subclasses such as MemoryStream.
            return objectType == AllowedType;
        }
        public override object ReadJson(
                              JsonReader reader,
                              Type objectType,
                              object existingValue,
                              JsonSerializer serializer)
        {
            return new MemoryStream(Convert.FromBase64String(((string)reader.Value)));
        }
        public override void WriteJson(
                             JsonWriter writer,
                             object value,
                             JsonSerializer serializer)
        {
            var stream = (MemoryStream)value;
            // Rewinds first, so the whole content is written even if the stream was already read.
            stream.Position = 0;
            byte[] data = new byte[stream.Length];
            stream.Read(data, 0, (int)stream.Length);

            string str = Convert.ToBase64String(data);
            writer.WriteValue(str);
        }
    }

}
