/*
 * Sends one SMS through one of three gateways: UPG (a SOAP-style client), NPG (an HTTP GET) or
 * Vodafone (an XML POST carrying a secure hash). Each manager's SendSms first stores the bank id
 * in a per-thread BankId when WillSendFromBankApi accepts it, so the configuration properties read
 * that bank's settings. It then writes a pending SMS log row, calls the gateway, and updates that
 * same row by its id with the outcome. Any exception is caught, recorded as FAILURE on the log
 * row, logged against communicationLogId, and turned into a false return.
 */
using Framework.Manager;
using Framework.Manager.UPGSMSServiceReference;
using Common.Constants;
using System;
using System.Net;
using RestSharp;
using Common.Message.BankNotificationManagement;
using Common.Exceptions;
using Framework.Interfaces;
using Framework.Definitions;
using Framework.Definitions.SMS;
namespace Framework.Core
{
    /// <summary>
    /// UPG gateway SMS sending manager.
    /// </summary>
    internal class UpgSmsManager : ISms
    {
        /// <summary>
        /// Each thread keeps its own copy of this value, so concurrent sends for different banks do
        /// not overwrite it; SendSms sets it before any of the properties below read it.
        /// </summary>
        [field: ThreadStatic]
        static long? BankId { get; set; }

        static string UpgServiceUrl => SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.UpgServiceUrl);

        static string UpgSenderName => SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.UpgSmsSenderName);

        /// <summary>
        /// Convert.ToBoolean turns a null value into false and throws FormatException for text
        /// other than true or false; that exception is thrown outside the try block, so it reaches
        /// the caller.
        /// </summary>
        static bool UpgSetSenderNameByBank => Convert.ToBoolean(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.UpgSetSenderNameByBank));

        /// <summary>
        /// Reads the sender name with the per-thread BankId, which gives a bank-specific value when
        /// BankId is set.
        /// </summary>
        static string UpgSenderNameByBankId => SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.UpgSmsSenderName, BankId);

        /// <summary>
        /// Sends the SMS.
        /// </summary>
        /// <param name="toMobileNumber">To mobile number.</param>
        /// <param name="smsMessage">The text.</param>
        /// <returns>True or False.</returns>
        public bool SendSms(string toMobileNumber, string smsMessage, string logMessage, long communicationLogId = 0, long? bankId = null, BankNotificationModel bankNotificationModel = null)
        {
            // Any empty argument returns false before anything is logged.
            if (string.IsNullOrEmpty(toMobileNumber) || string.IsNullOrEmpty(smsMessage) || string.IsNullOrEmpty(logMessage))
            {
                return false;
            }

            // BankId becomes null unless WillSendFromBankApi approves the given bank, so the
            // configuration falls back to the values without a bank.
            BankId = SOLRANEXOperationBase<RequestBase, ResponseBase>.WillSendFromBankApi(bankId) ? bankId : null;

            var smsSenderName = UpgSenderName;
            // The global sender name is replaced only when the flag is on and the bank has a
            // non-empty name of its own.
            if(UpgSetSenderNameByBank && !string.IsNullOrEmpty(UpgSenderNameByBankId))
            {
                smsSenderName = UpgSenderNameByBankId;
            }

            long smsLogId = 0;
            try
            {
                // The pending log row is written with the caller's bankId, even when BankId was
                // cleared above.
                smsLogId = LogManager.LogSMS(SMSAPIType.UPG, toMobileNumber, logMessage, null, bankId: bankId);
                bool result = false;
                using (SMSClient client = new SMSClient())
                {
                    result = client.Send(SmsLanguage.Arabic, smsMessage, smsSenderName, toMobileNumber);
                }

                // Updates the same log row with "True" or "False".
                LogManager.LogSMS(SMSAPIType.UPG, null, null, result.ToString(), smsLogId);

                if (!result)
                {
                    LogManager.LogException(new Exception("Error while sending SMS through UPG gateway"), 0);
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                // If LogSMS failed above, smsLogId is still 0 here.
                LogManager.LogSMS(SMSAPIType.UPG, null, null, SMSAPIStatus.FAILURE.ToString(), smsLogId);

                LogManager.LogException(ex, communicationLogId);
                return false;
            }
        }
    }

    /// <summary>
    /// National Payment Gateway SMS sending manager
    /// </summary>
    internal class NPGSMSManager : ISms
    {
        #region Private Properties
        [field: ThreadStatic]
        static long? BankId { get; set; }

        static string ServiceUrl => SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.NPGSMSServiceUrl, BankId);
        static string Username => SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.NPGSMSUsername, BankId);
        static string Password => SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.NPGSMSPassword, BankId);
        #endregion

        #region Public Methods
        /// <summary>
        /// Send SMS through NPG API
        /// </summary>
        public bool SendSms(string toMobileNumber, string smsMessage, string logMessage, long communicationLogId = 0, long? bankId = null, BankNotificationModel bankNotificationModel = null)
        {
            // Must run before the first read of ServiceUrl, Username or Password, because each of
            // them is looked up with BankId.
            BankId = SOLRANEXOperationBase<RequestBase, ResponseBase>.WillSendFromBankApi(bankId) ? bankId : null;

            long smsLogId = 0;
            try
            {
                // Validation errors are thrown inside the try, so they end in the catch: a FAILURE
                // log entry with smsLogId 0 and a false return.
                if (string.IsNullOrWhiteSpace(ServiceUrl))
                {
                    throw new SOLRANEXException("Invalid SMS gateway configuration");
                }

                if(string.IsNullOrWhiteSpace(toMobileNumber) || string.IsNullOrWhiteSpace(smsMessage))
                {
                    throw new SOLRANEXException("Invalid SMS params");
                }

                
                if (!string.IsNullOrWhiteSpace(toMobileNumber))
                {
                    // Removes any "+218" or "00218" and leading zeros, then adds "+218" again:
                    // "0912345678" and "00218912345678" both become "+218912345678".
                    toMobileNumber =
                        toMobileNumber.Replace("+218", string.Empty).Replace("00218", string.Empty).TrimStart('0');
                    
                    toMobileNumber = "+218" + toMobileNumber;
                }

                var status = false;

                smsLogId = LogManager.LogSMS(SMSAPIType.NPG, toMobileNumber, logMessage, null,
                    bankId: bankId);

                var restClient = new RestClient(ServiceUrl);
                var request = new RestRequest(Method.GET);
                // The credentials and the message travel as query-string parameters of a GET
                // request.
                request.AddParameter("username", Username, ParameterType.QueryString);
                request.AddParameter("password", Password, ParameterType.QueryString);
                request.AddParameter("to", toMobileNumber, ParameterType.QueryString);
                request.AddParameter("message", smsMessage, ParameterType.QueryString);

                var restResponse = restClient.Execute(request);

                // A transport error is logged here, but the outcome is still decided only by the
                // status code below.
                if (restResponse.ErrorException != null)
                {
                    LogManager.LogException(restResponse.ErrorException, 0);
                }

                if (restResponse.StatusCode == HttpStatusCode.OK)
                {
                    status = true;
                }

                if (status)
                {
                    LogManager.LogSMS(SMSAPIType.NPG, null, null, SMSAPIStatus.SUCCESS.ToString(), smsLogId);
                }
                else
                {
                    var resultStatus = "Error";

                    // Any status other than 200 OK is raised as an exception, so the catch records
                    // FAILURE and returns false.
                    throw new Exception(string.Format(
                        MwServerConstants.VodafoneSMSErrorFormat, restResponse.StatusCode,
                        resultStatus));
                }

                return true;
            }
            catch (Exception ex)
            {
                LogManager.LogSMS(SMSAPIType.NPG, null, null, SMSAPIStatus.FAILURE.ToString(), smsLogId);

                LogManager.LogException(ex, communicationLogId);
                return false;
            }
        }
        #endregion
    }

    /// <summary>
    /// Vodafone gateway SMS sending manager.
    /// </summary>
    internal class VodafoneSmsManager : ISms
    {
        [field: ThreadStatic]
        static long? BankId { get; set; }

        static string AccountId => SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.VodafoneSMSAccountId, BankId);

        static string Password => SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.VodafoneSMSPassword, BankId);

        static string SenderName => SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.VodafoneSMSSenderName, BankId);

        static string VodafoneSecretKey => SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.VodafoneSecretKey, BankId);

        static string VodafoneServiceUrl => SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.VodafoneServiceUrl);

        /// <summary>
        /// Sends the SMS.
        /// </summary>
        /// <param name="toMobileNumber">To mobile number.</param>
        /// <param name="smsMessage">The text.</param>
        /// <returns>True or False.</returns>
        public bool SendSms(string toMobileNumber, string smsMessage, string logMessage, long communicationLogId = 0, long? bankId = null, BankNotificationModel bankNotificationModel = null)
        {
            // Must come before the checks below, because AccountId, Password and SenderName are
            // read with BankId.
            BankId = SOLRANEXOperationBase<RequestBase, ResponseBase>.WillSendFromBankApi(bankId) ? bankId : null;

            // Missing configuration or arguments return false with no log entry at all.
            if (string.IsNullOrWhiteSpace(AccountId) || string.IsNullOrWhiteSpace(Password) || string.IsNullOrWhiteSpace(SenderName) || string.IsNullOrWhiteSpace(toMobileNumber) || string.IsNullOrWhiteSpace(smsMessage))
            {
                return false;
            }

            long smsLogId = 0;
            try
            {
                smsLogId = LogManager.LogSMS(SMSAPIType.Vodafone, toMobileNumber, logMessage, null, bankId: bankId);

                var req = new VodafoneSmsReq
                {
                    ReceiverMSISDN = toMobileNumber,
                    AccountId = AccountId,
                    Password = Password,
                    SenderName = SenderName,
                    SMSText = smsMessage
                };
                // The hash is computed from the filled request and the secret key, and it must be
                // set before the XML body is built because the body contains it.
                req.SecureHash = SmsSecureHash.GenerateHashString(req, VodafoneSecretKey);

                // The service URL is read without BankId, so every bank uses the same URL.
                var restClient = new RestClient(VodafoneServiceUrl);
                var request = new RestRequest(Method.POST);
                request.AddHeader(MwServerConstants.ContentType, MwServerConstants.ApplicationXml);
                string messageSubmitXml = string.Format(MiGSConstants.MessaageTemplate, req.AccountId, req.Password, req.SecureHash, req.SenderName,
                    toMobileNumber, req.SMSText);
                request.AddParameter(MwServerConstants.ApplicationXml, messageSubmitXml, ParameterType.RequestBody);
                // The response body is deserialized into SubmitSMSResponse.
                var restResponse = restClient.Execute<SubmitSMSResponse>(request);

                var responseData = restResponse.Data;

                // A null Data gives a null ResultStatus, so a response that cannot be read is also
                // treated as a failure and thrown.
                if (responseData?.ResultStatus != MwServerConstants.SUCCESS)
                {
                    throw new Exception(string.Format(
                        MwServerConstants.VodafoneSMSErrorFormat, responseData?.ResultStatus, responseData?.SMSStatus));
                }

                // On success the log row stores the gateway's own result status text.
                LogManager.LogSMS(SMSAPIType.Vodafone, null, null, responseData?.ResultStatus, smsLogId);

                return true;
            }
            catch (Exception ex)
            {
                LogManager.LogSMS(SMSAPIType.Vodafone, null, null, SMSAPIStatus.FAILURE.ToString(), smsLogId);

                LogManager.LogException(ex, communicationLogId);
                return false;
            }
        }
    }
}
