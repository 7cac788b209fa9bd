using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Common.Message.IntegrationMessages;
using Common.Message.IntegrationMessages.EPG;
using SOLRANEX.Security;

namespace SOLRANEX.HostsCommunicatorEngine
{
    /// <summary>
    /// The EPG (REST, JSON): each request is POSTed to the host's address with the merchant's EPG account (Customer,
    /// UserName, its decrypted Password) among its properties and the account's client certificate where it has one;
    /// the answer's body is the response's Response. Null where no answer comes
    /// </summary>
    public class EPGCommunicator : HostsCommunicatorWithVariables
    {
        public override ExternalResponseBase SendMessage(ExternalRequestBase Message, AdditionalConfigurations additionalConfigurations)
        {
            var request = (EPGReq)Message;
            var configurations = additionalConfigurations as EPGConfigurations;
            var handler = new HttpClientHandler();
            if (configurations != null)
            {
                request.Properties["Customer"] = configurations.Customer;
                request.Properties["UserName"] = configurations.UserName;
                request.Properties["Password"] = RC4DataEncryption.DecryptData(configurations.Password);
                if (!string.IsNullOrWhiteSpace(configurations.SSLCertContent))
                {
                    handler.ClientCertificates.Add(new X509Certificate2(Convert.FromBase64String(configurations.SSLCertContent), configurations.SSLCertPassword));
                }
            }
            try
            {
                using (var client = new HttpClient(handler) { Timeout = TimeSpan.FromMilliseconds(ReadTimeout > 0 ? ReadTimeout : 30000) })
                using (var http = new HttpRequestMessage(HttpMethod.Post, string.Format("{0}://{1}:{2}/", IsSSLEnabled ? "https" : "http", ServerIP, ServerPort)))
                {
                    http.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    http.Content = new StringContent(request.ToString(), Encoding.UTF8, "application/json");
                    return new EPGRes { Response = client.SendAsync(http).Result.Content.ReadAsStringAsync().Result };
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
                return null;
            }
        }
    }
}
