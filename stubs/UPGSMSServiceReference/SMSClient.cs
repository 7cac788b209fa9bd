// Stand-in for the UPG SMS gateway's service reference (a generated SOAP client of an outside service that
// can't be had here). It posts the message as JSON to the address in the setting "UPGSMSServiceUrl" (the SMS
// stand-in listener on this machine) and reports whether the gateway took it.
using System;
using System.Configuration;
using System.Net.Http;
using System.Text;
using Common.Constants;
using Newtonsoft.Json;

namespace Framework.Manager.UPGSMSServiceReference
{
    public class SMSClient : IDisposable
    {
        private readonly HttpClient httpClient = new HttpClient();

        public bool Send(SmsLanguage language, string smsMessage, string smsSenderName, string toMobileNumber)
        {
            var body = JsonConvert.SerializeObject(new { language = language.ToString(), smsMessage, smsSenderName, toMobileNumber });
            var answer = httpClient.PostAsync(ConfigurationManager.AppSettings["UPGSMSServiceUrl"], new StringContent(body, Encoding.UTF8, "application/json")).Result;
            return answer.IsSuccessStatusCode;
        }

        public void Dispose()
        {
            httpClient.Dispose();
        }
    }
}
