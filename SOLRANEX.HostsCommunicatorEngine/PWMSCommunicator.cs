using System.Net.Http;
using System.Text;
using Common.Constants;
using Framework.Manager;
using Newtonsoft.Json;

namespace SOLRANEX.HostsCommunicatorEngine
{
    /// <summary>
    /// Talks to the PWMS wallet system: a request goes as JSON to the address in the parameter PWMSServiceUrl
    /// followed by the action, in the language asked, and the answer is read as the type asked for
    /// </summary>
    public class PWMSCommunicator
    {
        public static PWMSCommunicator Instance { get; } = new PWMSCommunicator();

        public T SendRequest<T>(object request, PWMSCommunicatorActions action, CUBELang language = CUBELang.English)
        {
            var url = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.PWMSServiceUrl).TrimEnd('/') + "/" + action;
            var requestJson = JsonConvert.SerializeObject(request);
            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Add(MwServerConstants.AcceptLanguageHeader, language.ToString());
                var answer = client.PostAsync(url, new StringContent(requestJson, Encoding.UTF8, "application/json")).Result;
                var answerJson = answer.Content.ReadAsStringAsync().Result;
                LogManager.LogCommunicationMessage(null, null, SOLRANEX.Security.RC5DataEncryption.EncryptData(requestJson),
                    SOLRANEX.Security.RC5DataEncryption.EncryptData(answerJson), 0, null, null, null, null, 0, null, null, 0, "PWMS." + action);
                return answer.IsSuccessStatusCode ? JsonConvert.DeserializeObject<T>(answerJson) : default(T);
            }
        }
    }
}
