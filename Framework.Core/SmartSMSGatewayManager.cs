/*
 * Sends one SMS through an HTTP gateway that takes all of its data in the URL. Username, password,
 * sender id, number, message and a timestamp are each escaped and formatted into a template, which
 * is appended to the configured service URL and posted with no body. The settings are read per
 * bank, using a thread-static bank id that SendSms sets first. The send counts as successful only
 * when the reply is HTTP 200, the JSON parses, and data.status equals SUCCESS in any letter case;
 * that case logs Success and returns true. A non-200 reply or an unparsable body returns false
 * silently. Any other status is thrown, logged as Failed and turned into false.
 */
using System;
using System.Linq;
using System.Net;
using Common.Constants;
using Common.Exceptions;
using Common.Message.BankNotificationManagement;
using Framework.Definitions;
using Framework.Definitions.SMS;
using Framework.Interfaces;
using Framework.Manager;
using Newtonsoft.Json;
using RestSharp;


namespace Framework.Core
{
    internal class SmartSMSGatewayManager : ISms
    {
        /// <summary>
        /// Fill bankId when called from bank gateway
        /// </summary>
        [ThreadStatic]
        private static long? _bankId;

        /// <summary>
        /// Thread-static backing field: each thread keeps its own bank id until its next SendSms
        /// call.
        /// </summary>
        private static long? BankId { get => _bankId; set => _bankId = value; }

        /// <summary>
        /// Each of these properties queries the configuration on every access, so the guard and the
        /// URL building below each fetch the values separately.
        /// </summary>
        private static string ServiceUrl => SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.SmartSMSGatewayServiceUrl, BankId);
        private static string Username => SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.SmartSMSGatewayUsername, BankId);
        private static string Password => SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.SmartSMSGatewayPassword, BankId);
        private static string SenderId => SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.SmartSMSGatewaySenderId, BankId);

        public bool SendSms(string toMobileNumber, string smsMessage, string logMessage, long communicationLogId = 0, long? bankId = null, BankNotificationModel bankNotificationModel = null)
        {
            // The bank id is kept only when WillSendFromBankApi accepts it; otherwise lookups use
            // the default scope.
            BankId = SOLRANEXOperationBase<RequestBase, ResponseBase>.WillSendFromBankApi(bankId) ? bankId : null;
            if (string.IsNullOrWhiteSpace(ServiceUrl) ||
                string.IsNullOrWhiteSpace(Username) ||
                string.IsNullOrWhiteSpace(Password) ||
                string.IsNullOrWhiteSpace(SenderId) ||
                string.IsNullOrWhiteSpace(toMobileNumber) ||
                string.IsNullOrWhiteSpace(smsMessage))
            {
                return false;
            }

            long communicationId = 0;
            try
            {
                //Log the communication
                var isSuccessfullySend = false;
                // Creates the log record whose id carries the later Success or Failed status; it
                // stays 0 if this call throws.
                communicationId = LogManager.LogSMS(SMSAPIType.SmartGateway, toMobileNumber, logMessage, null, 0, bankId);

                //1. URL
                var urlEndPoint = ServiceUrl.Trim('?');

                //2. Prepare template
                string smsTemplate = MwServerConstants.SmartSMSGateWayTemplate;
                // ServiceUrl has any leading and trailing '?' trimmed before the template is
                // appended. Every value passes through Uri.EscapeDataString, so "+20 1" becomes
                // "%2B20%201". The timestamp uses local time in yyyy-MM-dd HH:mm:ss form.
                smsTemplate = string.Format(smsTemplate,
                    Uri.EscapeDataString(Username), Uri.EscapeDataString(Password), Uri.EscapeDataString(SenderId), Uri.EscapeDataString(toMobileNumber),
                    Uri.EscapeDataString(smsMessage), Uri.EscapeDataString(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));

                //3.Create The Client
                var client = new RestClient(urlEndPoint + smsTemplate);
                // The request carries a JSON content-type header but no body; all of the data is
                // in the URL.
                var sendSmsReq = new RestRequest(Method.POST);
                sendSmsReq.AddHeader(MwServerConstants.ContentType, MwServerConstants.ApplicationJson);

                IRestResponse sendSmsRes = client.Execute(sendSmsReq);
                SmartSMSGatewayResponse sendSmsResult = null;
                // The content is parsed only on HTTP 200; otherwise the result stays null and the
                // check below fails.
                if (sendSmsRes.StatusCode == HttpStatusCode.OK)
                {
                    sendSmsResult = JsonConvert.DeserializeObject<SmartSMSGatewayResponse>(sendSmsRes.Content);
                }

                if (sendSmsRes.StatusCode == HttpStatusCode.OK && sendSmsResult != null)
                {
                    isSuccessfullySend = true;
                }

                // A non-200 reply or an unparsable body returns false without logging any status.
                if (!isSuccessfullySend) return false;

                // ToUpper makes the comparison case-insensitive, so "success" also counts as sent.
                if (sendSmsResult?.data != null && !string.IsNullOrWhiteSpace(sendSmsResult.data.status) && sendSmsResult.data.status.ToUpper() == "SUCCESS")
                {
                    LogManager.LogSMS(SMSAPIType.SmartGateway, null, null, SMSAPIStatus.Success.ToString(), communicationId);
                }
                else
                {
                    // The error text defaults to "Error". When data.status is present, that status
                    // replaces it and the first error title is appended, for example
                    // "FAILED-Invalid number". Errors are read only when a status is present.
                    string error = "Error";
                    if (sendSmsResult?.data != null && !string.IsNullOrWhiteSpace(sendSmsResult.data.status))
                    {
                        error = sendSmsResult.data.status;
                        if (sendSmsResult.errors != null && sendSmsResult.errors.Any())
                        {
                            var errorTile = sendSmsResult.errors.First().title;
                            if (errorTile != null) error += "-" + errorTile;
                        }
                    }

                    // The exception is caught below, which logs Failed and returns false.
                    throw new Exception(string.Format(MwServerConstants.VodafoneSMSErrorFormat,
                        sendSmsRes.StatusCode, error));
                }

                return true;
            }
            catch (Exception ex)
            {
                // Failed is logged against the communication record and the exception against the
                // caller's communicationLogId.
                LogManager.LogSMS(SMSAPIType.SmartGateway, null, null, SMSAPIStatus.Failed.ToString(), communicationId);
                LogManager.LogException(ex, communicationLogId);
                return false;
            }
        }
    }
}
