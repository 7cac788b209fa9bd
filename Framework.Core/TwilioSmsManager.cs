/*
 * Sends one SMS through the Twilio REST API using an account SID, auth token and sender number
 * taken from per-bank configuration, with the bank chosen through a thread-static id. The target
 * number is normalized to international form, the client is initialized, the attempt is logged,
 * and a message resource is created; its status is then logged. Missing settings or input return
 * false before anything is logged. A Twilio error code or any exception logs Failed and returns
 * false. Otherwise the method returns true.
 */
using System;
using Common.Constants;
using Common.Exceptions;
using Common.Message.BankNotificationManagement;
using Framework.Definitions;
using Framework.Interfaces;
using Framework.Manager;
using Twilio;
using Twilio.Rest.Api.V2010.Account;
using Twilio.Types;

namespace Framework.Core
{
    internal class TwilioSmsManager : ISms
    {
        /// <summary>
        /// Fill bankId when called from bank gateway
        /// </summary>
        [ThreadStatic]
        private static long? _bankId;
        /// <summary>
        /// Thread-static: each thread sees the bank id that its own last SendSms call set.
        /// </summary>
        private static long? BankId { get { return _bankId; } set { _bankId = value; } }
        /// <summary>
        /// Every read queries the configuration, using whatever BankId is set at that moment.
        /// </summary>
        private static string TwilioAccountSID => SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.TwilioAccountSID, BankId);
        private static string TwilioAuthToken => SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.TwilioAuthToken, BankId);
        private static string TwilioFromNumber => SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.TwilioFromNumber, BankId);

        public bool SendSms(string toMobileNumber, string smsMessage, string logMessage, long communicationLogId = 0, long? bankId = null, BankNotificationModel bankNotificationModel = null)
        {
            // The bank id is kept only when WillSendFromBankApi accepts it; otherwise it is null
            // and lookups use the default scope.
            BankId = SOLRANEXOperationBase<RequestBase, ResponseBase>.WillSendFromBankApi(bankId) ? bankId : null;
            if (string.IsNullOrWhiteSpace(TwilioAccountSID) || string.IsNullOrWhiteSpace(TwilioAuthToken) ||
                string.IsNullOrWhiteSpace(TwilioFromNumber) || string.IsNullOrWhiteSpace(toMobileNumber) ||
                string.IsNullOrWhiteSpace(smsMessage))
            {
                return false;
            }

            long communicationId = 0;
            try
            {

                // All leading '+' signs are removed. A number starting with "01" then gets "+2",
                // so "01012345678" becomes "+201012345678". Any other number just gets "+", so
                // "447..." becomes "+447...".
                toMobileNumber = toMobileNumber.TrimStart('+');
                toMobileNumber = toMobileNumber.StartsWith("01") ? $"+2{toMobileNumber}" : $"+{toMobileNumber}";

                // TwilioClient holds its credentials statically, so it is initialized on each call
                // with the currently scoped values, and this must happen before
                // MessageResource.Create.
                TwilioClient.Init(TwilioAccountSID, TwilioAuthToken);

                //Log the communication
                communicationId = LogManager.LogSMS(SMSAPIType.Twilio, toMobileNumber, logMessage, null, 0, bankId);

                // The number used here, and the one logged above, is the normalized form.
                var to = new PhoneNumber(toMobileNumber);
                var from = new PhoneNumber(TwilioFromNumber);

                string body = smsMessage;
                // The API call runs synchronously; exceptions it raises go to the catch below.
                var message = MessageResource.Create(to, from: from, body: body);
                if (message != null)
                {
                    //Log the status of the communication if exist
                    LogManager.LogSMS(SMSAPIType.Twilio, null, null, message.Status.ToString(), communicationId);

                    // The status is already logged, so a message with an error code ends with both
                    // that status and a Failed entry.
                    if (message.ErrorCode != null)
                    {
                        throw new SOLRANEXSystemException(string.Format(MwServerConstants.TwilioSMSErrorFormat,
                            message.ErrorCode, message.Status.ToString(), message.ErrorMessage));
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.LogSMS(SMSAPIType.Twilio, null, null, SMSAPIStatus.Failed.ToString(), communicationId);
                LogManager.LogException(ex, communicationLogId);
                return false;
            }

            // True is also returned when Create gives back null.
            return true;
        }
    }
}
