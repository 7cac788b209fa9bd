/*
 * Sends UPG requests to a host whose address, port and SSL choice come from the
 * HostsCommunicatorWithVariables base. Each request is posted as JSON over HTTP, and the answer is
 * read back as the base UPG response type; the raw request and answer text stay in ExternalRequest
 * and ExternalResponse.
 */
using System.Net.Http;
using System.Text;
using Common.Message.IntegrationMessages;
using Newtonsoft.Json;

namespace SOLRANEX.HostsCommunicatorEngine
{
    public class UPGHostsCommunicator : HostsCommunicatorWithVariables
    {
        /// <summary>
        /// Posts the request as JSON to the UPG host's service path (ServiceURl) and reads its answer
        /// </summary>
        public override ExternalUPGResponseBase SendMessage(ExternalUPGRequestBase Message)
        {
            using (var client = new HttpClient())
            {
                var url = string.Format("{0}://{1}:{2}/{3}", IsSSLEnabled ? "https" : "http", ServerIP, ServerPort, Message.ServiceURl);
                ExternalRequest = JsonConvert.SerializeObject(Message);
                var answer = client.PostAsync(url, new StringContent(ExternalRequest, Encoding.UTF8, "application/json")).Result;
                ExternalResponse = answer.Content.ReadAsStringAsync().Result;
                // The answer is read as ExternalUPGResponseBase whatever the HTTP status was,
                // since no status check comes first.
                return JsonConvert.DeserializeObject<ExternalUPGResponseBase>(ExternalResponse);
            }
        }
    }
}
