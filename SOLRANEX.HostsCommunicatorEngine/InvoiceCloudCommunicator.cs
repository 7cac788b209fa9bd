using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using Common.Constants;
using Framework.Manager;
using Newtonsoft.Json;
using SOLRANEX.Security;
using SOLRANEX.Utilities;

namespace SOLRANEX.HostsCommunicatorEngine
{
    /// <summary>
    /// Talks to the invoice cloud: a request goes as JSON to the address in the parameter InvoiceCloudServiceUrl
    /// followed by the service, in the language asked, and the answer is read as the type asked for; both are logged
    /// unless logCommunication is false
    /// </summary>
    public class InvoiceCloudCommunicator
    {
        public static InvoiceCloudCommunicator Instance { get; } = new InvoiceCloudCommunicator();

        public T SendRequest<T>(object request, InvoiceCloudCommunicatorServices service, CUBELang language = CUBELang.English, bool logCommunication = true)
        {
            var url = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.InvoiceCloudServiceUrl).TrimEnd('/') + "/" + service;
            var requestJson = JsonConvert.SerializeObject(request);
            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Add(MwServerConstants.AcceptLanguageHeader, language.ToString());
                var answer = client.PostAsync(url, new StringContent(requestJson, Encoding.UTF8, "application/json")).Result;
                var answerJson = answer.Content.ReadAsStringAsync().Result;
                if (logCommunication)
                {
                    LogManager.LogCommunicationMessage(null, null, RC5DataEncryption.EncryptData(requestJson),
                        RC5DataEncryption.EncryptData(answerJson), 0, null, null, null, null, 0, null, null, 0, "InvoiceCloud." + service);
                }
                return answer.IsSuccessStatusCode ? JsonConvert.DeserializeObject<T>(answerJson) : default(T);
            }
        }

        /// <summary>
        /// The secure hash of a request's fields (sorted, as name=value joined by &amp;), keyed with the secret held
        /// by the ConfParameter named by key (InvoiceCloudCommunicatorConstants.INVSecretKey)
        /// </summary>
        public string GenerateRequestSecureHash(Dictionary<string, string> fields, string key)
        {
            return SecureHash.GenerateSecureHash(SecureHashGenerator.ComposeData(fields), SysConfigurationManager.GetConfParameterValue(key));
        }
    }
}
