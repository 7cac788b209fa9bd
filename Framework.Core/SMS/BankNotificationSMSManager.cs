/*
 * Sends an SMS through the notification host configured for a bank and reports whether the host
 * accepted it. SendSms does nothing unless both a bank id and a notification model are given and
 * the bank's configuration names a host. The host's message format then picks one of two paths. A
 * BankNotification host gets a shared request built from the model and converted by a message
 * adapter. A MOMOPayNotification host gets a version 1 or version 2 request whose text is masked
 * in the log. Every unmet condition falls through to false, while exceptions propagate, and on the
 * MOMO path they are logged first.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message;
using Common.Message.BankNotificationManagement;
using Common.Message.CubeMessages;
using Common.Message.IntegrationMessages;
using Common.Message.IntegrationMessages.BankNotificationManagement;
using Common.Message.IntegrationMessages.MOMOPay;
using Common.Message.IntegrationMessages.MOMOPayNotification;
using Framework.Definitions;
using Framework.Interfaces;
using Framework.Manager;
using SOLRANEX.Adapters;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using System;
using System.Linq;
using System.Net;

namespace Framework.Core.SMS
{
    public class BankNotificationSMSManager : ISms
    {
        /// <summary>
        /// Returns true only on a host-confirmed success; logMessage is written to the SMS log only
        /// on the MOMO path.
        /// </summary>
        public bool SendSms(string toMobileNumber, string smsMessage, string logMessage, long communicationLogId = 0,
            long? bankId = null, BankNotificationModel bankNotificationModel = null)
        {
            if (bankId != null && bankNotificationModel != null)
            {
                var bankConfig = CacheManager.Instance.GetBankConfiguration(bankId.Value);

                if (bankConfig != null)
                {
                    // A HostRefIdForNotification that is null, zero or negative fails this test,
                    // so no host is looked up and false is returned.
                    if (bankConfig.HostRefIdForNotification > 0)
                    {
                        // The host is matched only by HostRefId; its MessageFormat then decides
                        // which branch runs, and any other format returns false.
                        HostsCommunicator hostsCommunicator = MWServer.Instance.HostsFactory.HostsList.FirstOrDefault(s => s.HostRefId == bankConfig.HostRefIdForNotification.Value);
                        if (hostsCommunicator != null && hostsCommunicator.MessageFormat == MessageFormat.BankNotification)
                        {
                            // TranCode is the fixed text "27" and AccessKey marks the request as
                            // SMS; a TransactionDateTime equal to DateTime.MinValue is treated as
                            // unset and sent as null, otherwise it is formatted day-first with a
                            // 24-hour clock.
                            var sharedReq = new Common.Message.IntegrationMessages.BankNotificationManagement.SharedReq()
                            {
                                TranCode = 27.ToString(),
                                AccessKey = AccessKey.SMS,
                                SrcAccount = toMobileNumber,
                                Message = smsMessage,
                                HostRefId = bankNotificationModel.HostRefId,
                                Action = bankNotificationModel.Action,
                                MerchantId = bankNotificationModel.MerchantId,
                                MerchantName = bankNotificationModel.MerchantName,
                                TerminalId = bankNotificationModel.TerminalId,
                                TransactionAmount = bankNotificationModel.TransactionAmount,
                                CardHolderName = bankNotificationModel.CardHolderName,
                                ExternalReceiptNo = bankNotificationModel.ExternalReceiptNo,
                                MaskCard = bankNotificationModel.MaskCard,
                                TransactionId = bankNotificationModel.TransactionId,
                                TransactionDateTime = bankNotificationModel.TransactionDateTime != DateTime.MinValue ? bankNotificationModel.TransactionDateTime.ToString("dd-MM-yyyy HH:mm:ss") : null,
                                UserName = bankNotificationModel.UserName,
                                Password = bankNotificationModel.Password,
                                PayerName = bankNotificationModel.PayerName,
                                PayLinkUrl = bankNotificationModel.PayLinkUrl,
                                MerchantMessage = bankNotificationModel.MerchantMessage,
                                GeneratedOTP = bankNotificationModel.GeneratedOtp,
                            };

                            // The adapter receives the shared request through AdditionalData, so
                            // ConvertToExternalRequest is given only an empty
                            // ExecuteTransactionReq.
                            var messageAdapter = MessagesAdapter.CreateAdapter(hostsCommunicator.MessageType, hostsCommunicator.MessageFormat);

                            messageAdapter.AdditionalData = sharedReq;

                            var message = messageAdapter.ConvertToExternalRequest(new ExecuteTransactionReq(), hostsCommunicator.MessageFormat);
                            var additionalConfig = new HBLConfigurations()
                            {
                                MerchantRefId = bankNotificationModel?.MerchantRefId,
                                TerminalNodeId = bankNotificationModel?.TerminalNodeId,
                            };

                            ExternalResponseBase externalRes = hostsCommunicator.SendMessage(message, additionalConfig);

                            // A null response returns false; otherwise success requires a Response
                            // whose ResponseCode is the string "0".
                            if (externalRes != null)
                            {
                                var sendSmsRes = (SendBankNotificationRes)externalRes;
                                return sendSmsRes != null && sendSmsRes.Response != null && sendSmsRes.Response.ResponseCode == "0";
                            }
                        }
                        else if (hostsCommunicator != null && hostsCommunicator.MessageFormat == MessageFormat.MOMOPayNotification)
                        {
                            // The SMS is logged before anything is sent, and the returned id is
                            // passed to the second LogSMS call so the host's status text is tied
                            // to this entry.
                            var merchantTransactionDBId = LogManager.LogSMS(SMSAPIType.MOMOPay, toMobileNumber, logMessage, null, 0, bankId);

                            // Declared outside the try so the finally block can log them even when
                            // sending throws.
                            string strReqData = null;
                            string strResData = null, responseCode = null;
                            DateTime? beginDateTime = null;
                            DateTime? endDateTime = null;

                            try
                            {
                                ExternalRequestBase mOMOPayExternalReq = null;

                                // Version 1 puts the host's MoMoPayTargetEnvironment in from and
                                // prefixes the recipient with a plus sign; version 2 uses it as
                                // senderAddress, sends the bare number in an array and adds the
                                // host's CorrelationId.
                                if (hostsCommunicator.MomoPaySMSVersion == 1)
                                {
                                    mOMOPayExternalReq = new MOMOPayNotificationExternalReq()
                                    {
                                        body = smsMessage,
                                        from = hostsCommunicator.MoMoPayTargetEnvironment,
                                        isFromRange = false.ToString().ToLower(),
                                        to = "+" + toMobileNumber,
                                    };
                                }
                                else if (hostsCommunicator.MomoPaySMSVersion == 2)
                                {
                                    //--> One-To-One
                                    mOMOPayExternalReq = new MOMOPayNotificationV2ExternalReq()
                                    {
                                        clientCorrelator = hostsCommunicator.CorrelationId,
                                        message = smsMessage,
                                        receiverAddress = new string[] { toMobileNumber },
                                        senderAddress = hostsCommunicator.MoMoPayTargetEnvironment,
                                    };
                                }

                                // Serializing the message yields a JSON string with surrounding
                                // quotes; dropping the first and last character leaves the escaped
                                // text as it appears inside the request JSON, which is replaced by
                                // *** so the logged request hides the SMS body. For example, Hi
                                // "A" serializes to "Hi \"A\"", and Hi \"A\" is what gets masked.
                                var serializedSms = Newtonsoft.Json.JsonConvert.SerializeObject(smsMessage);
                                strReqData = Newtonsoft.Json.JsonConvert.SerializeObject(mOMOPayExternalReq).Replace(serializedSms.Substring(1, serializedSms.Length - 2), "***");

                                var messageAdapter = MessagesAdapter.CreateAdapter(hostsCommunicator.MessageType, hostsCommunicator.MessageFormat);
                                messageAdapter.AdditionalData = mOMOPayExternalReq;

                                MOMOPayNotificationConfigurations configs = null;

                                // Version 1 uses transaction type 0 with OneToOne; version 2 uses
                                // 1 with OneToOneExternal.
                                if (hostsCommunicator.MomoPaySMSVersion == 1)
                                {
                                    messageAdapter.TransactionTypeId = 0;
                                    configs = new MOMOPayNotificationConfigurations()
                                    {
                                        NotificationType = MOMOPayNotificationConstants.MOMOPayNotificationType.OneToOne
                                    };
                                }
                                else if (hostsCommunicator.MomoPaySMSVersion == 2)
                                {
                                    messageAdapter.TransactionTypeId = 1;

                                    // MerchantId must parse as a decimal; a non-numeric value
                                    // throws here, which the catch records and rethrows.
                                    var merchant = MerchantDBHelper.GetMerchantByMerchantId(decimal.Parse(bankNotificationModel.MerchantId));
                                    var country_ = CountryDBHelper.GetCountry(merchant.CountryId);

                                    configs = new MOMOPayNotificationConfigurations()
                                    {
                                        NotificationType = MOMOPayNotificationConstants.MOMOPayNotificationType.OneToOneExternal
                                    };
                                }

                                var message = messageAdapter.ConvertToExternalRequest(new ExecuteTransactionReq(), hostsCommunicator.MessageFormat);

                                // These times bracket only the SendMessage call and appear in the
                                // final log line.
                                beginDateTime = DateTime.Now;

                                ExternalResponseBase externalRes = hostsCommunicator.SendMessage(message, configs);

                                endDateTime = DateTime.Now;

                                if (externalRes != null)
                                {
                                    var momoPayNotificationRes = (SharedRes)externalRes;

                                    responseCode = momoPayNotificationRes?.ResponseCode?.ToString();

                                    // Version 1 succeeds only on HTTP 200 OK with a non-blank body
                                    // whose statusCode is "0000"; version 2 needs 201 Created and
                                    // the same statusCode. Any other combination falls through to
                                    // false, with the response code still logged.
                                    if (hostsCommunicator.MomoPaySMSVersion == 1 && momoPayNotificationRes != null && momoPayNotificationRes.ResponseCode == HttpStatusCode.OK && !string.IsNullOrWhiteSpace(momoPayNotificationRes.ResponseStr))
                                    {
                                        strResData = momoPayNotificationRes.ResponseStr;

                                        var sendSmsRes = Newtonsoft.Json.JsonConvert.DeserializeObject<MOMOPayNotificationExternalRes>(momoPayNotificationRes.ResponseStr);
                                        // The description is written to the SMS log before the
                                        // status check, so failed sends are recorded too.
                                        LogManager.LogSMS(SMSAPIType.MOMOPay, null, null, sendSmsRes?.statusDescription, merchantTransactionDBId);
                                        return sendSmsRes != null && sendSmsRes.statusCode == "0000";
                                    }
                                    else if (hostsCommunicator.MomoPaySMSVersion == 2 && momoPayNotificationRes != null && momoPayNotificationRes.ResponseCode == HttpStatusCode.Created && !string.IsNullOrWhiteSpace(momoPayNotificationRes.ResponseStr))
                                    {
                                        strResData = momoPayNotificationRes.ResponseStr;

                                        var sendSmsRes = Newtonsoft.Json.JsonConvert.DeserializeObject<MOMOPayNotificationV2ExternalRes>(momoPayNotificationRes.ResponseStr);
                                        LogManager.LogSMS(SMSAPIType.MOMOPay, null, null, sendSmsRes?.statusMessage, merchantTransactionDBId);
                                        return sendSmsRes != null && sendSmsRes.statusCode == "0000";
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // The exception message replaces the response text so the finally
                                // log shows the failure, and throw without an operand keeps the
                                // original stack trace.
                                strResData = ex.Message;
                                throw;
                            }
                            finally
                            {
                                // Runs on every MOMO outcome, including returns and exceptions;
                                // times and texts that were never set appear as empty values.
                                LogManager.LogMessage(string.Format("Begin:{0} Req:{1} - End:{2} Res:{3}  Response code {4}", beginDateTime.ToString(), strReqData, endDateTime.ToString(), strResData?.ToString(), responseCode), 19);
                            }
                        }
                    }
                }
            }

            // Reached whenever a bank id, model, configuration or matching host is missing, or a
            // response is absent or unsuccessful.
            return false;
        }
    }
}
