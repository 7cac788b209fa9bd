/*
 * Reverses a CyberSource payment. A refund request is built from the payment's client reference
 * and sent with the merchant's decrypted CyberSource credentials. If the host's reply lists a
 * transaction whose ics_auth application has reason code 100 or 120, a void is also sent for that
 * transaction's id. Each outgoing and incoming message is recorded in LogList with a timestamp,
 * and LogCommunicationMessage later writes the entries in request/response pairs, encrypted.
 * Exceptions are caught and not rethrown, and Success is set to true on every path that reaches
 * the end, whatever the host replied.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.IntegrationMessages;
using Common.Message.IntegrationMessages.CyberSource;
using Newtonsoft.Json;
using SOLRANEX.Adapters;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Security;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Framework.Core
{
    /// <summary>
    /// Generic operation whose request and response types derive from the framework's reversal
    /// messages.
    /// </summary>
    public class ReversalTransaction<T, R> : SOLRANEXOperationBase<T, R> where T : Common.Message.Framework.core.ReversalTransactionReq, new() where R : Common.Message.Framework.core.ReversalTransactionRes, new()
    {
        /// <summary>
        /// Set on each ExecuteOperation call and read by LogCommunicationMessage, so it is
        /// per-instance state tied to the latest call.
        /// </summary>
        HostsCommunicatorWithVariables dstHost = null;

        /// <summary>
        /// Keys the entry by the message text and stores the time as the value; Dictionary.Add
        /// throws if the same text is added twice.
        /// </summary>
        void AddLog(string req)
        {
            LogList.Add(req, DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt"));
        }

        public override R ExecuteOperation(T requestParameter)
        {
            R result = new R();
            try
            {
                // For a missing host or a host with another message format, nothing is sent, but
                // logging still runs and Success is still true.
                dstHost = Framework.Core.MWServer.Instance.HostsFactory.GetHost(requestParameter.HostId);
                if (dstHost != null && dstHost.MessageFormat == Common.Constants.MessageFormat.CyberSource)
                {
                    Common.Message.IntegrationMessages.CyberSource.ProcessPaymentReq cyberSourceRequest = null;
                    if (requestParameter.Message != null)
                    {
                        // A message of any other type fails this cast, and the exception ends up
                        // in the catch below.
                        cyberSourceRequest = (Common.Message.IntegrationMessages.CyberSource.ProcessPaymentReq)requestParameter.Message;


                    }
                    if (cyberSourceRequest != null && cyberSourceRequest.clientReferenceInformation != null)
                    {

                        // At least one reference is needed to identify the payment being reversed.
                        if (!string.IsNullOrWhiteSpace(cyberSourceRequest.clientReferenceInformation.code) || !string.IsNullOrWhiteSpace(cyberSourceRequest.clientReferenceInformation.transactionId))
                        {
                            MessagesAdapter adapter = MessagesAdapter.CreateAdapter(dstHost.MessageType, dstHost.MessageFormat);
                            adapter.Host = dstHost;
                            adapter.TransactionMerchant = requestParameter.CurrentMerchant;
                            adapter.TransactionTerminal = requestParameter.CurrentTerminal;
                            // The merchant's channel is fetched so the adapter can build the host
                            // message for that merchant.
                            Framework.Core.FetchMerchantChannel channel = new FetchMerchantChannel();
                            adapter.MerchantChannel = channel.ExecuteOperation(new Common.Message.Framework.core.FetchMerchantChannelReq
                            {
                                Merchant = requestParameter.CurrentMerchant
                            });
                            // Web requests identify the payment by the reference code, other
                            // requests by the transaction id.
                            Common.Message.CubeMessages.ExecuteTransactionReq cubeExecuteTransaction =
                            new Common.Message.CubeMessages.ExecuteTransactionReq
                            {

                                TransactionNo = requestParameter.IsWebRequest ? cyberSourceRequest.clientReferenceInformation.code : cyberSourceRequest.clientReferenceInformation.transactionId,
                                SystemTraceNr = requestParameter.SystemTraceNr,
                                FingerPrintReference = requestParameter.FingerPrintReference,


                                AmountTrxn = requestParameter.AmountTrxn,
                                TipAmount = requestParameter.TipAmount,
                                FeeAmount = requestParameter.FeeAmount,
                                IsWebRequest = requestParameter.IsWebRequest,
                            };
                            // The first message to the host is built as a refund; the same
                            // transaction is built again as a void later if needed.
                            adapter.CyberSourceTxnTypeId = CyberSourceConstants.TrasnactionType.Refund;
                            adapter.IsWebRequest = requestParameter.IsWebRequest;
                            ExternalRequestBase externalRequest = adapter.ConvertToExternalRequest(cubeExecuteTransaction, dstHost.MessageFormat);

                            CybersourceConfigurations configrationsCybersourceauth_reversal = null;
                            // Only CyberSource merchants with a stored account for this bank and
                            // host get any message sent.
                            if (requestParameter.CurrentMerchant.IsCyberSource)
                            {
                                var cyberSourceAccount = CyberSourceAccountDBHelper.GetCyberSourceAccountByMerchantRefIdTxn(requestParameter.CurrentMerchant.MerchantRefId, requestParameter.CurrentMerchant.BankId.Value, dstHost.HostRefId);
                                if (cyberSourceAccount != null)
                                {
                                    // Stored credentials are decrypted just for this call.
                                    configrationsCybersourceauth_reversal = new CybersourceConfigurations()
                                    {
                                        CyberMerchantId = RC4DataEncryption.DecryptData(cyberSourceAccount.MerchantId),
                                        CyberSourceKeyId = RC4DataEncryption.DecryptData(cyberSourceAccount.KeyId),
                                        CyberSourceSecretKey = RC4DataEncryption.DecryptData(cyberSourceAccount.SecretKey),
                                    };
                                    configrationsCybersourceauth_reversal.TxnTypeId = CyberSourceConstants.TrasnactionType.Refund;

                                    if (externalRequest != null)
                                    {
                                        AddLog(externalRequest.ToString());
                                    }
                                    // Both the request and the reply are logged before the reply
                                    // is parsed, so they are kept even if parsing throws.
                                    var response = dstHost.SendMessage(externalRequest, configrationsCybersourceauth_reversal);
                                    if (response != null)
                                    {
                                        AddLog(response.ToString());
                                    }
                                    // A reply of a different type makes this cast throw, which
                                    // also ends in the catch.
                                    CyberSourceRes authenticationResponse = (CyberSourceRes)response;
                                    if (authenticationResponse != null && !string.IsNullOrWhiteSpace(authenticationResponse.Response) && !string.IsNullOrWhiteSpace(authenticationResponse.Response))
                                    {
                                        // The reply body is read as JSON holding a list of
                                        // transaction summaries.
                                        var response2 = Newtonsoft.Json.JsonConvert.DeserializeObject<ValidateAuthenticationRes>(authenticationResponse.Response);
                                        if (response2 != null && response2._embedded != null && response2._embedded.transactionSummaries != null)
                                        {
                                            // Picks the first summary with an ics_auth application
                                            // and reason code 100 or 120, and uses that summary's
                                            // id for the void.
                                            var refundResponse = response2._embedded.transactionSummaries.FirstOrDefault(s =>
                                               s.applicationInformation.applications.Any(d => d.name == "ics_auth" && (d.reasonCode == "100" || d.reasonCode == "120")));
                                            if (refundResponse != null)
                                            {
                                                // The configuration and the adapter are both
                                                // switched to void, and the request is rebuilt from
                                                // the same transaction data.
                                                configrationsCybersourceauth_reversal.TxnTypeId = CyberSourceConstants.TrasnactionType.VoidTransaction;
                                                configrationsCybersourceauth_reversal.TranactionNo = refundResponse.id;
                                                adapter.CyberSourceTxnTypeId = CyberSourceConstants.TrasnactionType.VoidTransaction;
                                                var externalRequest2 = adapter.ConvertToExternalRequest(cubeExecuteTransaction, dstHost.MessageFormat);
                                                if (externalRequest2 != null)
                                                {
                                                    AddLog(externalRequest2.ToString());
                                                }
                                                // The void reply is only logged; it does not change
                                                // the returned result.
                                                var response3 = dstHost.SendMessage(externalRequest2, configrationsCybersourceauth_reversal);
                                                if (response3 != null)
                                                {
                                                    AddLog(response3.ToString());
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exe)
            {
                // The exception is not rethrown, so control continues to the logging and success
                // lines below.
                LogCommunicationMessage(requestParameter);
            }
            LogCommunicationMessage(requestParameter);
            // Reached on every path, so Success does not show whether the refund or void was
            // accepted.
            result.Success = true;
            return result;
        }
        /// <summary>
        /// Entries are read back by position, so each request added is paired with the reply added
        /// right after it.
        /// </summary>
        Dictionary<string, string> LogList = new Dictionary<string, string>();
        protected void LogCommunicationMessage(T request)
        {
            if (LogList != null && LogList.Any())
            {
                // Steps two entries at a time: entry i is the request and entry i+1 the reply.
                // With three entries, the calls are for (0,1) and (2,none), and a missing reply is
                // passed as null.
                for (int i = 0; i < LogList.Count; i += 2)
                {
                    var log1 = LogList.Count <= i ? null : RC5DataEncryption.EncryptData(LogList.ElementAt(i).Key);
                    var log2 = LogList.Count > i + 1 ? RC5DataEncryption.EncryptData(LogList.ElementAt(i + 1).Key) : null;
                    var logRef = 0L;

                    // Terminal and merchant are read from the request without null checks.
                    var nodeId = (int?)request.CurrentTerminal.NodeId;
                    var merchantRefId = (int?)request.CurrentMerchant.MerchantRefId;
                    // The host-based values are null when no host was found.
                    var hostId = (int?)dstHost?.MessageFormat;
                    var hostMessageFormatId = (int?)dstHost?.MessageType;
                    var dateTimeLocalTrxn = request.DateTimeLocalTrxn;

                    // Both messages and this operation's type name are encrypted before logging,
                    // and each message's timestamp is passed as the value stored with it.
                    Manager.LogManager.LogCommunicationMessage(null, null, log1, log2, logRef, nodeId, merchantRefId,
                        hostMessageFormatId, hostId, 0, dateTimeLocalTrxn, 0, RC5DataEncryption.EncryptData(this.GetType().Name), null, null,
                        LogList.Count > i ? LogList.ElementAt(i).Value : null,
                        LogList.Count > i + 1 ? LogList.ElementAt(i + 1).Value : null);
                }
            }
        }
    }
}
