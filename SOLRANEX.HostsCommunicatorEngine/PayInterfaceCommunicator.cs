using System.Net.Http;
using System.Text;
using Common.Constants;
using Framework.Manager;
using Newtonsoft.Json;
using SOLRANEX.Security;

namespace SOLRANEX.HostsCommunicatorEngine
{
    /// <summary>
    /// Talks to the pay interface (the retail web portal's payment side): a request goes as JSON to the address in the
    /// parameter PayInterfaceServiceUrl followed by the service, and the answer is read as the type asked for
    /// </summary>
    public class PayInterfaceCommunicator
    {
        public static PayInterfaceCommunicator Instance { get; } = new PayInterfaceCommunicator();

        public T SendRequest<T>(object request, PayInterfaceCommunicatorServices service, CUBELang language, bool logCommunication = true)
        {
            var url = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.PayInterfaceServiceUrl).TrimEnd('/') + "/" + service;
            var requestJson = JsonConvert.SerializeObject(request);
            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Add(MwServerConstants.AcceptLanguageHeader, language.ToString());
                var answer = client.PostAsync(url, new StringContent(requestJson, Encoding.UTF8, "application/json")).Result;
                var answerJson = answer.Content.ReadAsStringAsync().Result;
                if (logCommunication)
                {
                    LogManager.LogCommunicationMessage(null, null, RC5DataEncryption.EncryptData(requestJson),
                        RC5DataEncryption.EncryptData(answerJson), 0, null, null, null, null, 0, null, null, 0, "PayInterface." + service);
                }
                return answer.IsSuccessStatusCode ? JsonConvert.DeserializeObject<T>(answerJson) : default(T);
            }
        }
    }
}
