using System.Net.Http;
using System.Text;
using Common.Constants;
using Framework.Manager;
using Newtonsoft.Json;
using SOLRANEX.Security;

namespace SOLRANEX.HostsCommunicatorEngine
{
    /// <summary>
    /// A request to an outside JSON service: posted to the address in the language asked (with the API key, where one
    /// is given, in the x-api-key header), the answer read as the type asked for (the default where the service refuses
    /// it); both are logged under the name given unless logCommunication is false
    /// </summary>
    public static class JsonServiceRequest
    {
        public static T Send<T>(string url, object request, CUBELang language, string logName, bool logCommunication = true, string apiKey = null)
        {
            var requestJson = JsonConvert.SerializeObject(request);
            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Add(MwServerConstants.AcceptLanguageHeader, language.ToString());
                if (!string.IsNullOrWhiteSpace(apiKey))
                {
                    client.DefaultRequestHeaders.Add("x-api-key", apiKey);
                }
                var answer = client.PostAsync(url, new StringContent(requestJson, Encoding.UTF8, "application/json")).Result;
                var answerJson = answer.Content.ReadAsStringAsync().Result;
                if (logCommunication)
                {
                    LogManager.LogCommunicationMessage(null, null, RC5DataEncryption.EncryptData(requestJson),
                        RC5DataEncryption.EncryptData(answerJson), 0, null, null, null, null, 0, null, null, 0, logName);
                }
                return answer.IsSuccessStatusCode ? JsonConvert.DeserializeObject<T>(answerJson) : default(T);
            }
        }
    }
}
