/*
 * Requests money from a merchant's MoMo account back to the OVA when the merchant's debt exceeds
 * its balance, then records enough state for a later callback to finish the job. R2PMerchantToOVA
 * picks the MOMOPay host for the merchant's bank, tags the pending transfer rows with a new GUID,
 * sends a request-to-pay for the difference and saves a refund-detail row marked with the outcome.
 * When the request is accepted, it stores a callback record and queues an in-memory pending
 * request under the same GUID. That GUID therefore links the hold rows, the outbound externalId
 * and the callback. Request and response text pass through static properties that stamp a time,
 * and are encrypted into the communication log on both success and failure.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.IntegrationMessages;
using Common.Message.IntegrationMessages.MOMOPay;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Security;
using SOLRANEX.Utilities;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using static SOLRANEX.DBHelper.CountryDBHelper;

namespace Framework.Core.BackgroundJobs
{
    public class MomoPayR2PMerchantToOVA
    {
        private static string _InternalRequest; //--> RequestData
        private static string _InternalResponse; //--> ResponseData
        private static string _ExternalRequest; //--> RequestData
        private static string _ExternalResponse; //--> ResponseData

        /// <summary>
        /// Static, so the value is shared by every instance and every call of this class; the
        /// setter also stamps the local time as an MM/dd/yyyy hh:mm:ss.fff tt string (12-hour clock
        /// with AM/PM), and the other three properties follow the same pattern.
        /// </summary>
        protected static string InternalRequest
        {
            get { return _InternalRequest; }
            set
            {
                InternalRequestLogDateTime = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt");
                _InternalRequest = value;
            }
        }
        protected static string InternalResponse
        {
            get { return _InternalResponse; }
            set
            {
                InternalResponseLogDateTime = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt");
                _InternalResponse = value;
            }
        }
        protected static string ExternalRequest
        {
            get { return _ExternalRequest; }
            set
            {
                ExternalRequestLogDateTime = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt");
                _ExternalRequest = value;
            }
        }
        protected static string ExternalResponse
        {
            get { return _ExternalResponse; }
            set
            {
                ExternalResponseLogDateTime = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt");
                _ExternalResponse = value;
            }
        }
        private static string InternalRequestLogDateTime { get; set; }

        private static string InternalResponseLogDateTime { get; set; }

        private static string ExternalRequestLogDateTime { get; set; }

        private static string ExternalResponseLogDateTime { get; set; }

        /// <summary>
        /// Passed as the log id to both LogCommunicationMessage and LogException in
        /// R2PMerchantToOVA.
        /// </summary>
        private long currCommunicationLogId;

        /// <summary>
        /// This function used to do R2P transaction to request merchant amount to OVA
        /// </summary>
        public void R2PMerchantToOVA(long merchantRefId, int terminalNodeId, long? masterTransactionId, long transactionId, long merchantBalance, long merchantDebt, List<MomoPayTransferAfterDeliveryStatus> merchantTransferNonSettleRequests)
        {
            // Loaded before the try so the catch block can read their ids for logging; a failure
            // here is not logged by this method's catch.
            var merchant = MerchantDBHelper.GetMerchant(merchantRefId);
            var terminal = TerminalDBHelper.GetTerminal(terminalNodeId);

            try
            {
                //--> Get message adapter
                HostsCommunicator hostsCommunicator = MWServer.Instance.HostsFactory.HostsList
                    .Where(s => s.MessageFormat == MessageFormat.MOMOPay)
                    .Where(s => s.BankId == merchant.BankId)
                    .FirstOrDefault();

                // The host is the first one whose format is MOMOPay and whose BankId equals the
                // merchant's bank; with none, the business exception goes through the catch below,
                // is logged and rethrown.
                if (hostsCommunicator == null)
                {
                    throw new SOLRANEXBusinessException(MwServerConstants.HostNotExist);
                }

                // One GUID serves as the request reference, the externalId sent out, the hold
                // reference on transfer rows and the key of both the callback record and the
                // pending request.
                Guid momoPayGuid = Guid.NewGuid();

                var additionalConfigs = new MOMOPayConfigurations()
                {
                    TransactionType = MOMOPayConstants.MOMOPayTransactionType.TransferMoney,
                    RequestReferenceId = momoPayGuid.ToString(),
                };

                // Each non-settled transfer row is put on hold with reason 3 and this GUID and
                // saved before the external call, so the rows stay tagged even if the send later
                // fails.
                foreach (var item in merchantTransferNonSettleRequests)
                {
                    item.HoldReason = 3;
                    item.HoldRequestRefId = momoPayGuid;

                    MomoPayTransferAfterDeliveryStatusDbHelper.SaveMomoPayTransfetAfterDeliveryStatus(item);
                }

                //--> Prepare data to request
                Transaction transaction = TransactionDBHelper.GetTransaction(transactionId);

                var momoPayAccount = MomoPayAccountDbHelper.GetMomoPayAccount(merchant.MomoPayAccountId.GetValueOrDefault());

                var currFormat = Framework.Manager.CacheManager.Instance.CurrencyList.FirstOrDefault(s => s.Id == transaction.CurrencyId);
                // The amount requested is the shortfall, debt minus balance: a debt of 15000 and a
                // balance of 5000 request 10000, which is then converted with the currency's
                // DecimalPlace and sent as text.
                var transferAmount = merchantDebt - merchantBalance;
                var amount = AmountConverter.ConvertFromPiaster(transferAmount, currFormat.DecimalPlace);

                // The payer is identified by MSISDN with the merchant's MoMo mobile number; both
                // messages embed the converted amount, one quoting MerchantId and the other
                // MerchantRefId.
                var transferRequest = new SendR2PReqMoMo()
                {
                    amount = amount.ToString(),
                    currency = currFormat?.Describtion,
                    externalId = momoPayGuid.ToString(),
                    payer = new Common.Message.IntegrationMessages.MOMOPay.Payer()
                    {
                        partyIdType = "MSISDN",
                        partyId = momoPayAccount.MomoPayMobileNumber
                    },
                    payerMessage = string.Format("Request to pay to merchant {0} with merchant ID {1} to settle amount {2} with OVA", merchant.MerchantName, merchant.MerchantId, amount),
                    payeeNote = string.Format("Request to pay to merchant {0} with merchant ref ID {1} to settle amount {2} with OVA", merchant.MerchantName, merchant.MerchantRefId, amount),
                };

                // Assigning through the property stamps the request time before sending; this
                // serialized JSON is what later goes into the encrypted communication log.
                ExternalRequest = Newtonsoft.Json.JsonConvert.SerializeObject(transferRequest);

                var externalRes = hostsCommunicator.SendMessage(transferRequest, additionalConfigs);

                ExternalResponse = Newtonsoft.Json.JsonConvert.SerializeObject(externalRes);

                // A null response leaves transferResponse null, which the check below treats as a
                // failure.
                MOMOPayExternalRes transferResponse = null;

                if (externalRes != null)
                {
                    transferResponse = (MOMOPayExternalRes)externalRes;
                }

                // Built once and saved on both paths with only Status differing; TransactionAmount
                // keeps the unconverted shortfall.
                MomoPayRefundTxnDetails momoPayRefundTxnDetails = new MomoPayRefundTxnDetails()
                {
                    Stage = 11,
                    MerchantRefId = merchant.MerchantRefId,
                    TerminalNodeId = terminal.NodeId,
                    TransactionAmount = transferAmount,
                    DateTime = DateTime.Now,
                    TransactionId = transactionId,
                    Reason = "R2P Merchant to OVA",
                    MasterTransactionId = masterTransactionId,
                };

                // Only HTTP 202 Accepted counts as success; a missing response or any other code
                // saves the record with status 2 and throws, which the catch logs and rethrows, so
                // no callback record or pending request is created.
                if (transferResponse == null || transferResponse.ResponseCode != System.Net.HttpStatusCode.Accepted)
                {
                    momoPayRefundTxnDetails.Status = 2;

                    MomoPayRefundTxnDetailsDbHelper.SaveMomoPayRefundTxnDetails(momoPayRefundTxnDetails);

                    throw new SOLRANEXException(MwServerConstants.ErrorInReadingMessageFromServer);
                }

                momoPayRefundTxnDetails.Status = 1;

                MomoPayRefundTxnDetailsDbHelper.SaveMomoPayRefundTxnDetails(momoPayRefundTxnDetails);

                // Persists everything the callback handling needs, including the host credentials,
                // balance and debt, keyed by the same GUID sent as externalId.
                MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(new MomoPayCallBackRequest()
                {
                    IdGuid = momoPayGuid,
                    CallBackType = 17,
                    CallBackStatus = 1,
                    MerchantRefId = merchant.MerchantRefId,
                    TerminalNodeId = terminal.NodeId,
                    MobileNumber = momoPayAccount.MomoPayMobileNumber,
                    TransactionId = transactionId,
                    HostRefId = hostsCommunicator.HostRefId,
                    TransactionAmount = transferAmount,
                    MomoPayApiPassword = hostsCommunicator.APIUserPassword,
                    MomoPayApiUser = hostsCommunicator.APIUserId,
                    MerchantBalance = merchantBalance,
                    MerchantDebt = merchantDebt,
                    MasterTransactionId = masterTransactionId,
                });

                // Queues the same data in memory with a RunTime five minutes from now; this entry
                // carries HostID while the saved record carries HostRefId.
                MoMoPayCallBackManager.PendingRequests.TryAdd(momoPayGuid, new PendingRequest()
                {
                    RunTime = DateTime.Now.AddMinutes(5),
                    CallBackType = 17,
                    CallBackStatus = 1,
                    MerchantRefId = merchant.MerchantRefId,
                    TerminalNodeId = terminal.NodeId,
                    MobileNumber = momoPayAccount.MomoPayMobileNumber,
                    TransactionId = transactionId,
                    HostId = hostsCommunicator.HostID,
                    TransactionAmount = transferAmount,
                    MomoPayApiPassword = hostsCommunicator.APIUserPassword,
                    MomoPayApiUser = hostsCommunicator.APIUserId,
                    MerchantBalance = merchantBalance,
                    MerchantDebt = merchantDebt,
                    MasterTransactionId = masterTransactionId
                });

                // Each of the four captured texts is encrypted only when non-blank and passed as
                // null otherwise.
                var encryptedInternalReq = !string.IsNullOrWhiteSpace(InternalRequest) ? RC5DataEncryption.EncryptData(InternalRequest) : null;
                var encryptedInternalRes = !string.IsNullOrWhiteSpace(InternalResponse) ? RC5DataEncryption.EncryptData(InternalResponse) : null;
                var encryptedExternalReq = !string.IsNullOrWhiteSpace(ExternalRequest) ? RC5DataEncryption.EncryptData(ExternalRequest) : null;
                var encryptedExternalRes = !string.IsNullOrWhiteSpace(ExternalResponse) ? RC5DataEncryption.EncryptData(ExternalResponse) : null;

                // Terminal and merchant ids go through int.Parse of their string form, so a value
                // outside the int range throws here.
                Framework.Manager.LogManager.LogCommunicationMessage(encryptedInternalReq, encryptedInternalRes, encryptedExternalReq, encryptedExternalRes, 0, int.Parse(terminal.NodeId.ToString()), int.Parse(merchant.MerchantRefId.ToString()), null, null, 0, null, currCommunicationLogId, "MomoPayR2PMerchantToOVA");
            }
            catch (Exception ex)
            {
                // Repeats the success-path logging so a failure still records whatever request and
                // response text was captured before the exception, then logs the exception under
                // the same log id.
                var encryptedInternalReq = !string.IsNullOrWhiteSpace(InternalRequest) ? RC5DataEncryption.EncryptData(InternalRequest) : null;
                var encryptedInternalRes = !string.IsNullOrWhiteSpace(InternalResponse) ? RC5DataEncryption.EncryptData(InternalResponse) : null;
                var encryptedExternalReq = !string.IsNullOrWhiteSpace(ExternalRequest) ? RC5DataEncryption.EncryptData(ExternalRequest) : null;
                var encryptedExternalRes = !string.IsNullOrWhiteSpace(ExternalResponse) ? RC5DataEncryption.EncryptData(ExternalResponse) : null;

                Framework.Manager.LogManager.LogCommunicationMessage(encryptedInternalReq, encryptedInternalRes, encryptedExternalReq, encryptedExternalRes, 0, int.Parse(terminal.NodeId.ToString()), int.Parse(merchant.MerchantRefId.ToString()), null, null, 0, null, currCommunicationLogId, "MomoPayR2PMerchantToOVA");
                Framework.Manager.LogManager.LogException(ex, currCommunicationLogId);

                // The exception reaches the caller after logging; this method does not swallow
                // failures.
                throw ex;
            }
        }

        /// <summary>
        /// Request body for the request-to-pay call; Newtonsoft serializes the property names as
        /// written, so the JSON keys are lower-case.
        /// </summary>
        private class SendR2PReqMoMo : ExternalRequestBase
        {
            public string amount { get; set; }
            public object currency { get; set; }
            public string externalId { get; set; }
            public object payer { get; set; }
            public string payerMessage { get; set; }
            public object payeeNote { get; set; }
        }
    }
}
