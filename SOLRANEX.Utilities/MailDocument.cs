using System.IO;
using Newtonsoft.Json;

namespace SOLRANEX.Utilities
{
    /// <summary>
    /// A file attached to an e-mail; it travels to the background job that sends the mail as JSON
    /// </summary>
    public class MailDocument
    {
        public string FileName { get; set; }

        [JsonConverter(typeof(MemoryStreamJsonConverter))]
        public MemoryStream File { get; set; }
    }

    /// <summary>
    /// A stream's bytes as Base64 in JSON
    /// </summary>
    public class MemoryStreamJsonConverter : JsonConverter
    {
        public override bool CanConvert(System.Type objectType)
        {
            return objectType == typeof(MemoryStream);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(System.Convert.ToBase64String(((MemoryStream)value).ToArray()));
        }

        public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
        {
            return reader.Value == null ? null : new MemoryStream(System.Convert.FromBase64String((string)reader.Value));
        }
    }
}
