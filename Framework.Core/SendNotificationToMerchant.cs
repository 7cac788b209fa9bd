/*
 * Delivers a payment notification to a merchant endpoint as a signed JSON POST, either straight
 * away or as a Hangfire background job. Notifiy always enqueues, NotifiyWithTrails tries inline
 * first and enqueues only on failure, and both funnel into SendNotifiy. SendNotifiy signs the
 * request with NotificationHMAC, logs the outgoing and returned bodies under one log id, and
 * records the transaction's reported state. Any failure is rethrown so Hangfire can retry the job.
 * The secret key travels between these methods encrypted and is decrypted only inside SendNotifiy.
 */
using Common.Constants;
using Common.Message.IntegrationMessages;
using Framework.Manager;
using Hangfire;
using Hangfire.Server;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using SOLRANEX.Security;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Framework.Core
{
    public static class SendNotificationToMerchant
    {
        /// <summary>
        /// Returns 0 as soon as the job is queued, whatever the later delivery outcome. The key is
        /// encrypted here because SendNotifiy decrypts it before hashing.
        /// </summary>
        public static int Notifiy(NotifyPaymentReq notifyPaymentReq, string serviceURI, string secretKey, int merchantRefId,
            int? terminalNodeId = null, bool ignoreUpdateStatus = false)
        {
            BackgroundJob.Enqueue(() => SendNotifiy(notifyPaymentReq, serviceURI, RC4DataEncryption.EncryptData(secretKey), merchantRefId, terminalNodeId, null, ignoreUpdateStatus));
            return 0;
        }

        /// <summary>
        /// The first attempt runs on the caller's thread. Any exception, including a non-success
        /// merchant reply, queues the same call, so a failed inline attempt may already have been
        /// logged once.
        /// </summary>
        public static void NotifiyWithTrails(NotifyPaymentReq notifyPaymentReq, string serviceURI, string secretKey, int merchantRefId,
            int? terminalNodeId, bool ignoreUpdateStatus = false)
        {
            try
            {
                SendNotifiy(notifyPaymentReq, serviceURI, RC4DataEncryption.EncryptData(secretKey), merchantRefId, terminalNodeId, null, ignoreUpdateStatus);
            }
            catch (Exception)
            {
                BackgroundJob.Enqueue(() => SendNotifiy(notifyPaymentReq, serviceURI, RC4DataEncryption.EncryptData(secretKey), merchantRefId, terminalNodeId, null, ignoreUpdateStatus));
            }
        }

        public static void SendNotifiy(NotifyPaymentReq notifyPaymentReq, string serviceURI, string secretKey, int merchantRefId,
            int? terminalNodeId, PerformContext context, bool ignoreUpdateStatus = false)
        {
            // Starts at 0 so the catch block can log even if the first log call never ran.
            long logId = 0;
            try
            {
                // The hash is set before serialization so it is part of the posted body.
                notifyPaymentReq.SecureHash = NotificationHMAC(notifyPaymentReq, RC4DataEncryption.DecryptData(secretKey));
                string JSONOBJ = JsonConvert.SerializeObject(notifyPaymentReq);

                string encryptedJsonDataPostedtoRest = RC5DataEncryption.EncryptData(JSONOBJ);
                logId = LogManager.LogCommunicationMessage(null, null, encryptedJsonDataPostedtoRest, null, 0, terminalNodeId, merchantRefId, null, null, 0,
                    null, 0, RC5DataEncryption.EncryptData("SendNotificationToMerchant"));

                var restClient = new RestClient(serviceURI);
                var restRequest = new RestRequest(Method.POST);
                restRequest.AddHeader(MwServerConstants.ContentType, MwServerConstants.ApplicationJson);
                restRequest.AddParameter(MwServerConstants.ApplicationJson, JSONOBJ, ParameterType.RequestBody);

                IRestResponse response = restClient.Execute(restRequest);
                if (response.ErrorException != null)
                {
                    LogManager.LogException(response.ErrorException, logId);
                }
                string encryptedDataPooledByRest = RC5DataEncryption.EncryptData(response.Content);
                LogManager.LogCommunicationMessage(null, null, null, encryptedDataPooledByRest, 0, null, null, null, null, 0, null, logId);

                NotifyPaymentRes notifyPaymentRes = null;
                // Any status other than 200 leaves the response null, which counts as failure.
                if (response.StatusCode == HttpStatusCode.OK)
                    notifyPaymentRes = JsonConvert.DeserializeObject<NotifyPaymentRes>(response.Content);

                if (notifyPaymentRes != null && notifyPaymentRes.Success)
                {
                    if (!ignoreUpdateStatus)
                    {
                        // SystemReference must parse as an int; a FormatException falls to the
                        // catch and the job fails.
                        TransactionDBHelper.UpdateTransactionReportedState(int.Parse(notifyPaymentReq.SystemReference), 1);
                    }
                }
                else
                {
                    string errorInstance = string.Format("An erro occurred while receiving notification service response for MerchantID:{0} , TerminalID: {1},TxnID: {2}, response.StatusCode: {3}, URL: {4}",
                   notifyPaymentReq.MerchantId, notifyPaymentReq.TerminalId, notifyPaymentReq.SystemReference, response.StatusCode, serviceURI);

                    // Throwing sends control to the catch, which logs the error and rethrows so
                    // the job is marked failed.
                    throw new Exception(errorInstance);
                }
            }
            catch (Exception ex)
            {
                // Context is null on direct calls, so only a Hangfire run whose RetryCount
                // parameter equals 10 writes state 3.
                if (context != null && context.GetJobParameter<int>("RetryCount") == 10)
                {
                    TransactionDBHelper.UpdateTransactionReportedState(int.Parse(notifyPaymentReq.SystemReference), 3);
                }
                LogManager.LogException(ex, logId);
                throw;
            }
        }

        /// <summary>
        /// The hash covers only these five fields, not SystemReference or other request values.
        /// </summary>
        private static string NotificationHMAC(NotifyPaymentReq request, string secretKey)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>()
            {
               {MwServerConstants.DateTimeLocalTrxn, request.DateTimeLocalTrxn},
               {MwServerConstants.MerchantId, request.MerchantId},
               {MwServerConstants.TerminalId, request.TerminalId},
               {MwServerConstants.Amount, request.Amount},
               {MwServerConstants.Currency, request.Currency}
            };
            string data = ComposeData(parameters);
            return SecureHash.GenerateSecureHash(data, secretKey);
        }

        /// <summary>
        /// Sorts by key and joins the pairs, e.g. {b:"2", a:"1"} gives "a=1&amp;b=2&amp;", then
        /// "a=1&amp;b=2" after the trim.
        /// </summary>
        private static string ComposeData(Dictionary<string, string> requestParameters)
        {
            if (requestParameters == null)
                return string.Empty;
            string data = string.Empty;

            requestParameters = requestParameters.OrderBy(pair => pair.Key).ToDictionary(pair => pair.Key, pair => pair.Value);
            foreach (var field in requestParameters)
            {
                data += string.Format("{0}={1}&", field.Key, field.Value);
            }
            return data.Trim('&');
        }
    }
}
