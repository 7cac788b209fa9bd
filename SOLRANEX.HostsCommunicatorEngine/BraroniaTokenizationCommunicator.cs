using System.Net.Http;
using System.Text;
using Common.Constants;
using Framework.Manager;
using Newtonsoft.Json;
using SOLRANEX.Security;

namespace SOLRANEX.HostsCommunicatorEngine
{
    /// <summary>
    /// Talks to the tokenization service: a request goes as JSON to the address in the parameter
    /// BraroniaTokenizationServiceUrl followed by /controller/action, and the answer is read as the type asked for
    /// </summary>
    public class BraroniaTokenizationCommunicator
    {
        public static BraroniaTokenizationCommunicator Instance { get; } = new BraroniaTokenizationCommunicator();

        public T SendRequest<T>(object request, BraroniaTokenizationCommunicatorControllers controller, BraroniaTokenizationCommunicatorActions action, CUBELang language)
        {
            var url = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.BraroniaTokenizationServiceUrl).TrimEnd('/') + "/" + controller + "/" + action;
            var requestJson = JsonConvert.SerializeObject(request);
            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Add(MwServerConstants.AcceptLanguageHeader, language.ToString());
                var answer = client.PostAsync(url, new StringContent(requestJson, Encoding.UTF8, "application/json")).Result;
                var answerJson = answer.Content.ReadAsStringAsync().Result;
                LogManager.LogCommunicationMessage(null, null, RC5DataEncryption.EncryptData(requestJson),
                    RC5DataEncryption.EncryptData(answerJson), 0, null, null, null, null, 0, null, null, 0, "BraroniaTokenization." + action);
                return answer.IsSuccessStatusCode ? JsonConvert.DeserializeObject<T>(answerJson) : default(T);
            }
        }
    }
}
