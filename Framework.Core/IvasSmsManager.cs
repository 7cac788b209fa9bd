/*
 * Sends one SMS through the IVAS HTTP service by posting a JSON body with the login, password,
 * target number and message text, and records the attempt and its outcome through LogManager.
 * Email, Password and the service URL come from SysConfigurationManager, scoped by a per-thread
 * bank id that SendSms sets first, so every configuration read has to happen after that
 * assignment. SendSms returns true only when the reply is HTTP 200, the body parses, and its code
 * equals the success value. Missing settings or input, a non-200 reply, an unparsable body or any
 * exception all end in false.
 */
using System;
using System.Net;
using System.Web.Script.Serialization;
using Common.Constants;
using Common.Exceptions;
using Common.Message.BankNotificationManagement;
using Framework.Definitions;
using Framework.Definitions.SMS;
using Framework.Interfaces;
using Framework.Manager;
using RestSharp;

namespace Framework.Core
{
    internal class IvasSmsManager : ISms
    {
        /// <summary>
        /// Fill bankId when called from bank gateway
        /// </summary>
        [ThreadStatic]
        private static long? _bankId;
        /// <summary>
        /// Backed by a [ThreadStatic] field, so concurrent sends on different threads each see
        /// their own bank id. The value stays set on the thread until the next SendSms call
        /// replaces it.
        /// </summary>
        private static long? BankId { get { return _bankId; } set { _bankId = value; } }
        /// <summary>
        /// Each access queries the configuration again. SendSms therefore reads Email and Password
        /// twice: once for the guard and once for the request body.
        /// </summary>
        private static string Email => SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.IvasSMSEmail,
            BankId);
        private static string Password => SysConfigurationManager.GetConfParameterValue(
            ConfParameterConstants.IvasSMSpassword, BankId);
        private static string IvasServiceUrl => SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.IvasServiceUrl, BankId);

        public bool SendSms(string toMobileNumber, string smsMessage, string logMessage, long communicationLogId = 0, long? bankId = null, BankNotificationModel bankNotificationModel = null)
        {
            // The bank id is kept only when WillSendFromBankApi accepts it; otherwise it is
            // cleared so the configuration lookups below fall back to their default scope.
            BankId = SOLRANEXOperationBase<RequestBase, ResponseBase>.WillSendFromBankApi(bankId) ? bankId : null;
            if (string.IsNullOrWhiteSpace(Email) || string.IsNullOrWhiteSpace(Password) ||
           string.IsNullOrWhiteSpace(toMobileNumber) || string.IsNullOrWhiteSpace(smsMessage))
            {
                return false;
            }

            long communicationId = 0;
            try
            {
                //Log the communication
                var isSuccessfullySend = false;
                // The first LogSMS call creates the log record and returns its id, which later
                // calls use to attach a status. If this call throws, communicationId stays 0 for
                // the failure log in the catch.
                communicationId = LogManager.LogSMS(SMSAPIType.IVAS, toMobileNumber, logMessage, null, 0, bankId);

                var sms = new
                {
                    login = Email,
                    password = Password,
                    number = toMobileNumber,
                    message = smsMessage
                };
                var serializer = new JavaScriptSerializer();
                var request = serializer.Serialize(sms);
                var client = new RestClient(IvasServiceUrl);
                var sendSmsReq = new RestRequest(Method.POST);
                sendSmsReq.AddHeader(MwServerConstants.ContentType, MwServerConstants.ApplicationJson);
                sendSmsReq.AddParameter(MwServerConstants.ApplicationJson, request, ParameterType.RequestBody);
                IRestResponse sendSmsRes = client.Execute(sendSmsReq);

                // The body is deserialized before the status code is checked.
                var result = (IvasSMSRes)serializer.Deserialize(sendSmsRes.Content, typeof(IvasSMSRes));
                if (sendSmsRes.StatusCode == HttpStatusCode.OK && result != null)
                {
                    isSuccessfullySend = true;
                }

                // A non-200 reply or a null result returns false here without writing a status or
                // a Failed entry.
                if (!isSuccessfullySend) return false;

                //Log the status of the communication if exist
                LogManager.LogSMS(SMSAPIType.IVAS, null, null, result.message, communicationId);

                // The reply message has already been logged at this point. A code other than
                // success is thrown into the catch below, which adds a Failed entry and turns the
                // result into false.
                if (result.code != (int)IvasResponseCodes.success)
                {
                    throw new SOLRANEXSystemException(MwServerConstants.SendMessageError);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any exception from the steps above ends here: Failed is logged against the
                // communication record and the exception against the caller's communicationLogId.
                LogManager.LogSMS(SMSAPIType.IVAS, null, null, SMSAPIStatus.Failed.ToString(), communicationId);
                LogManager.LogException(ex, communicationLogId);
                return false;
            }
        }
    }
}
