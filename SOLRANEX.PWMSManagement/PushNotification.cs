/*
 * Records an incoming payment notification for a wallet merchant and pushes it to that merchant's
 * mobile device. ValidateRequest checks the required fields and sets isRequestValid. BeforeExecute
 * then checks the secure hash when the SecureHashEnabled setting is on, and loads the merchant and
 * its channel into fields, running each step only while the flag still holds. Execute reads those
 * fields, so the three calls must run in that order on one instance. Execute skips repeats by
 * PWMSTxnId, saves the notification under a process-wide mutex, pushes it in the user's language
 * and writes the communication log; any failure, including a rejected request, ends in its catch
 * block, which returns a ticket message.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.Framework.core;
using Common.Message.PWMSMessages;
using Framework.Core;
using Framework.Manager;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using SOLRANEX.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace SOLRANEX.PWMSManagement
{
    public class PushNotification : PushNotification<PushNotificationReq, PushNotificationRes>
    { }

    public class PushNotification<T, R> : CubeOperationBase<T, R> where T : PushNotificationReq, new() where R : PushNotificationRes, new()
    {
        /// <summary>
        /// Static, so one lock is shared by every instance in the process; Execute holds it only
        /// around SaveNotification.
        /// </summary>
        private static Mutex mut = new Mutex();
        /// <summary>
        /// Id of the communication log row saved in Execute; the catch block attaches the encrypted
        /// response to it only when the id is above 0.
        /// </summary>
        private long currCommunicationLog = 0;
        /// <summary>
        /// Set by ValidateRequest and narrowed by each check in BeforeExecute; once it is false,
        /// later checks are skipped and Execute throws.
        /// </summary>
        private bool isRequestValid = false;
        /// <summary>
        /// Holds the exception from whichever validation step failed; Execute passes it on as the
        /// inner exception of its rejection.
        /// </summary>
        private Exception validationEx = null;
        /// <summary>
        /// Loaded by ValidateMerchant; it stays null when validation stopped earlier, which is why
        /// FillCommunicationLogObj reads it through ?.
        /// </summary>
        private Merchant merchant = null;
        private long trxnId = 0;
        /// <summary>
        /// Channel of the loaded merchant; ValidateMerchant accepts the request only when its
        /// WalletAccountId has a value.
        /// </summary>
        private FetchMerchantChannelRes merchantChannel = null;
        /// <summary>
        /// Called on both the success and failure paths of Execute, so it must cope with a merchant
        /// that was never loaded.
        /// </summary>
        public override CommunicationLog FillCommunicationLogObj(T request)
        {
            CommunicationLog CommLog = new Common.DbPropertyLayer.CommunicationLog
            {
                RequestDateTime = request.DateTimeLocalTrxn,
                MerchantRefId = merchant?.MerchantRefId,
                TransactionLogId = trxnId
            };
            return CommLog;
        }

        protected override void ValidateRequest(T requestParameter)
        {
            isRequestValid = ValidateRequiredFields(requestParameter);
        }

        /// <summary>
        /// The secure hash and merchant checks run only after the required fields passed, and each
        /// one can stop the chain by leaving isRequestValid false.
        /// </summary>
        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            if (isRequestValid)
            {
                FillInternalRequest(requestParameter);

                if (SysConfigurationManager.GetConfParamBool(ConfParameterConstants.SecureHashEnabled))
                    isRequestValid = ValidateRequestSecureHash(requestParameter);

                if (isRequestValid)
                    isRequestValid = ValidateMerchant(requestParameter);
            }
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            try
            {
                // Rejected requests are thrown into the catch block below, so they too get a
                // communication log, a logged exception and a ticket message.
                if (!isRequestValid)
                    throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest, validationEx);

                // An existing notification for this PWMSTxnId marks the request as a repeat: it
                // answers Success without saving, pushing or writing a communication log.
                if (UserNotificationDBHelper.GetUserNotification(null, requestParameter.PWMSTxnId) != null)
                {
                    responseParameter.MWMessage = "Success";
                    return;
                }

                WalletAccountDBHelper.GetWalletAccountById(merchantChannel.WalletAccountId.GetValueOrDefault());

                UserNotification notification = new Common.DbPropertyLayer.UserNotification
                {
                    Date = DateTime.Now,
                    TransId = null
                };

                // Only type 0 gets message text. The English template takes FromName and
                // FormatAmount, and the Arabic one takes FromName and FormatAmount_Ar.
                if (requestParameter.NotificationType == 0)
                {
                    notification.Message = string.Format(GetNotificationMessage(NotificationMessagesEnum.PUSH_PAYMENT_PAID_MESSAGE, CUBELang.En),
                        requestParameter.FromName, requestParameter.FormatAmount);

                    notification.MessageAr = string.Format(GetNotificationMessage(NotificationMessagesEnum.PUSH_PAYMENT_PAID_MESSAGE, CUBELang.Ar),
                       requestParameter.FromName, requestParameter.FormatAmount_Ar);
                }

                notification.To = requestParameter.To;
                notification.ToName = requestParameter.ToName;
                notification.From = requestParameter.From;
                notification.FromName = requestParameter.FromName;
                notification.PWMSTransId = requestParameter.PWMSTxnId;
                notification.ISOQR = requestParameter.ISOQR;
                if (merchant != null)
                {
                    notification.MerchantRefId = merchant.MerchantRefId;
                }
                // The release sits in finally, so an exception from SaveNotification cannot leave
                // the mutex held and block later requests.
                mut.WaitOne();
                long userNotificationId;
                try
                {
                    userNotificationId = UserNotificationDBHelper.SaveNotification(notification);
                }
                finally
                {
                    mut.ReleaseMutex();
                }
                // A result of -30 from SaveNotification ends the request with Success, with no
                // push sent and no communication log written.
                if (userNotificationId == -30)
                {
                    responseParameter.MWMessage = "Success";
                    return;
                }

                // merchant is non-null here because ValidateMerchant succeeded. Only the first of
                // the merchant's profiles that has an FBToken receives the push.
                UserProfile userProfile = UserProfileDBHelper.GetMerchantUserProfiles(merchant.MerchantRefId).FirstOrDefault(x => x.FBToken != null);
                if (userProfile != null)
                {
                    // The language is English when Lang is null or equals the En name, and Arabic
                    // for any other value; for example, Lang "Ar" picks MessageAr and CUBELang.Ar.
                    bool isArabic = userProfile.Lang != null && userProfile.Lang != CUBELang.En.ToString();
                    // The call's result is not inspected, so the response below is Success
                    // whatever the push outcome.
                    PushNotificationManager.NotifyAsync(userProfile.FBToken, 2, isArabic ? notification.MessageAr : notification.Message, userNotificationId,
                        isArabic ? CUBELang.Ar : CUBELang.En, requestParameter.PWMSTxnId.ToString(), null, "R2P");
                }

                responseParameter.MWMessage = "Success";
                InternalResponse = JsonConvert.SerializeObject(responseParameter);
                SaveCommunicationLogsAndExceptionLogs(FillCommunicationLogObj(requestParameter), out currCommunicationLog);
            }
            catch (Exception ex)
            {
                string ticketNo = string.Empty;
                // Sets the Exception result code before the response is serialized into
                // InternalResponse and logged.
                responseParameter.MWActionCode = Convert.ToString((int)CubeResultType.Exception);
                ticketNo = MwServerConstants.InvalidRequest;

                InternalResponse = JsonConvert.SerializeObject(responseParameter);
                SaveCommunicationLogsAndExceptionLogs(FillCommunicationLogObj(requestParameter), out currCommunicationLog);

                // LogException returns the new exception id, and only a positive id turns
                // MWMessage into a ticket. For example, id 57 gives the ErrorTicketFormat text
                // filled with 57, then ":" and the InvalidRequest constant. With id 0 or less,
                // MWMessage keeps its earlier value.
                long exceptionId = LogManager.LogException(ex, currCommunicationLog);
                if (exceptionId > 0)
                {
                    ticketNo = string.Format(MwServerConstants.ErrorTicketFormat, exceptionId) + ":" + ticketNo;
                    responseParameter.MWMessage = ticketNo;

                    if (currCommunicationLog > 0)
                    {
                        // The response is serialized again after MWMessage changed, then encrypted
                        // and attached to the communication log saved just above.
                        string response = RC5DataEncryption.EncryptData(JsonConvert.SerializeObject(responseParameter));
                        LogManager.LogCommunicationMessageAsync(null, response, null, null, 0, null, null, null, null, 0, null, currCommunicationLog);
                    }
                }
            }
        }

        #region Private Methods
        /// <summary>
        /// Collects every missing field label into one comma list before throwing, so a single
        /// error names all gaps. For example, MerchantId 0 and PWMSTxnId -1 build ",A,B", which is
        /// trimmed to "A,B". The exception is logged with id 0 because no communication log exists
        /// yet.
        /// </summary>
        private bool ValidateRequiredFields(T request)
        {
            try
            {
                string fields = string.Empty;
                if (request.MerchantId <= 0)
                    fields = fields + "," + MwServerConstants.MerchantId;
                if (request.PWMSTxnId <= 0)
                    fields = fields + "," + MwServerConstants.TransactionId;

                if (SysConfigurationManager.GetConfParamBool(ConfParameterConstants.SecureHashEnabled) && string.IsNullOrWhiteSpace(request.SecureHash))
                    fields = fields + "," + MwServerConstants.SecureHash;

                if (!string.IsNullOrWhiteSpace(fields))
                {
                    fields = fields.Trim(',');
                    throw new SOLRANEXSystemException(string.Format(MwServerConstants.RequestFieldsRequiredError, fields));
                }

                return true;
            }
            catch (Exception ex)
            {
                validationEx = ex;
                LogManager.LogException(ex, 0);
            }

            return false;
        }

        /// <summary>
        /// Recomputes the hash over the merchant id, written with no decimals by ToString("0"), and
        /// DateTimeLocalTrxn, then compares it exactly with the hash that was sent. A mismatch or
        /// hashing error returns false and adds the exception to ListExceptionDetails.
        /// </summary>
        private bool ValidateRequestSecureHash(T request)
        {
            try
            {
                Dictionary<string, string> secureValues = new Dictionary<string, string>();
                //Key of all values must be as specified inside MwServerConstants of Common
                secureValues.Add(MwServerConstants.CardAcceptorIDcode, request.MerchantId.ToString("0"));
                secureValues.Add(MwServerConstants.DateTimeLocalTrxn, request.DateTimeLocalTrxn);

                string data = ComposeData(secureValues);
                string secureHash = string.Empty;
                try
                {
                    secureHash = SecureHash.GenerateSecureHash(data, MwServerConstants.PWMSSecretKey);
                }
                catch (Exception ex)
                {
                    LogManager.LogException(ex, 0);
                    // The generator's own exception is logged, then replaced by a SecureHashError
                    // exception, which the outer catch stores.
                    throw new SOLRANEXSystemException(MwServerConstants.SecureHashError);
                }

                if (request.SecureHash != secureHash)
                    throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);

                return true;
            }
            catch (Exception ex)
            {
                validationEx = ex;
                ListExceptionDetails.Add(new ExceptionDetails(ex));
            }

            return false;
        }

        /// <summary>
        /// Sorts the pairs by key, drops null or blank values and joins the rest as key=value with
        /// '&amp;'. For example, {b:"2", a:"1", c:" "} gives "a=1&amp;b=2". Null input gives an
        /// empty string.
        /// </summary>
        private string ComposeData(Dictionary<string, string> requestParameters)
        {
            if (requestParameters == null)
                return string.Empty;

            string retVal = string.Empty;
            requestParameters = requestParameters.OrderBy(pair => pair.Key).ToDictionary(pair => pair.Key, pair => pair.Value);
            foreach (KeyValuePair<string, string> pair in requestParameters)
                if (pair.Value != null && !string.IsNullOrWhiteSpace(pair.Value))
                    retVal += string.Format("{0}={1}&", pair.Key, pair.Value);
            // Trim removes the ampersand left after the last pair.
            return retVal.Trim('&');
        }


        /// <summary>
        /// Runs two checks in order: the merchant must exist, then its channel must carry a
        /// WalletAccountId. Both results stay in fields for Execute and the log.
        /// </summary>
        private bool ValidateMerchant(T request)
        {
            try
            {
                //Check if merchat is exists.
                decimal merchantId = request.MerchantId;
                merchant = MerchantDBHelper.GetMerchantByMerchantId(merchantId, false);
                if (merchant == null)
                    throw new SOLRANEXBusinessException(MwServerConstants.MerchantNotExistsError);

                //Check if merchat is wallet merchant.
                FetchMerchantChannel fetchMerchantChannelOp = new FetchMerchantChannel();
                merchantChannel = fetchMerchantChannelOp.ExecuteOperation(new FetchMerchantChannelReq { Merchant = merchant });
                if (!merchantChannel.WalletAccountId.HasValue)
                    throw new SOLRANEXBusinessException(MwServerConstants.MerchantNotWallet);

                return true;
            }
            catch (Exception ex)
            {
                validationEx = ex;
                ListExceptionDetails.Add(new ExceptionDetails(ex));
            }

            return false;
        }

        #endregion
    }
}
