/*
 * Shared base whose Connect and Disconnect succeed without doing anything and whose exceptions go
 * to LogManager. Its two-argument SendMessage posts the message as JSON to the host's address,
 * using the runtime class name as the path. Whatever the status, the answer's status code and body
 * come back in a SharedRes.
 */
using System;
using System.Collections.Generic;
using System;
using System.Net.Http;
using System.Text;
using Common.Message.IntegrationMessages;
using Framework.Manager;
using Newtonsoft.Json;

namespace SOLRANEX.HostsCommunicatorEngine
{
    public abstract class HostsCommunicatorWithVariables : HostsCommunicator
    {
        public void LogException(Exception ex)
        {
            LogManager.LogException(ex);
        }

        public override bool Connect()
        {
            return true;
        }

        public override bool Disconnect()
        {
            return true;
        }

        /// <summary>
        /// Sends the message as JSON to the host's address and returns the host's answer
        /// </summary>
        public override ExternalResponseBase SendMessage(ExternalRequestBase Message, AdditionalConfigurations additionalConfigurations)
        {
            using (var client = new HttpClient())
            {
                var url = string.Format("{0}://{1}:{2}/{3}", IsSSLEnabled ? "https" : "http", ServerIP, ServerPort, GetType().Name);
                var body = new StringContent(JsonConvert.SerializeObject(Message), Encoding.UTF8, "application/json");
                // Result blocks the calling thread until the answer arrives; a failed connection
                // surfaces to the caller as an AggregateException, since nothing here catches it.
                var answer = client.PostAsync(url, body).Result;
                // A non-success status does not throw, so the caller must check ResponseCode.
                return new SharedRes { ResponseCode = answer.StatusCode, ResponseStr = answer.Content.ReadAsStringAsync().Result };
            }
        }

        public long CommunicationLogId { get; set; }
        public List<Exception> ListExceptionLogs { get; set; }
        public string MerchantId { get; set; }
    }
}
