/*
 * Transfers a refund amount from the OVA to a merchant's MoMo Pay number and records the outcome.
 * The single public method works in this order. It marks every supplied after-delivery status row
 * with a fresh reference GUID and the Refund hold reason, builds and sends a transfer request
 * through a host chosen from the running host list, and saves a stage record as fail or success.
 * When the host accepts, it stores a callback request and queues a pending request under the same
 * GUID for a check five minutes later; otherwise it logs the captured request and response
 * payloads and throws. The payload texts live in static properties shared by every instance, and
 * each setter also records the time it was set.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.IntegrationMessages.MOMOPay;
using Framework.Manager;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Security;
using SOLRANEX.Utilities;

#endregion

namespace Framework.Core.BackgroundJobs
{
    public class MomoPayTransferFromOVAToMerchant
    {
        /// <summary>
        /// Static backing fields for the payload properties below, so a value set during one call
        /// stays visible to, and is overwritten by, any later call on any instance.
        /// </summary>
        private static string _InternalRequest;
        private static string _InternalResponse;
        private static string _ExternalRequest;
        private static string _ExternalResponse;
        /// <summary>
        /// Passed as the log id to both LogCommunicationMessage and LogException.
        /// </summary>
        private long currCommunicationLogId;
        /// <summary>
        /// Each setter stamps the current local time before storing the value, formatted as
        /// month/day/year with a 12-hour clock, milliseconds and an AM/PM marker.
        /// </summary>
        protected static string InternalRequest
        {
            get
            {
                return _InternalRequest;
            }
            set
            {
                InternalRequestLogDateTime = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt");
                _InternalRequest = value;
            }
        }

        protected static string InternalResponse
        {
            get
            {
                return _InternalResponse;
            }
            set
            {
                InternalResponseLogDateTime = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt");
                _InternalResponse = value;
            }
        }

        protected static string ExternalRequest
        {
            get
            {
                return _ExternalRequest;
            }
            set
            {
                ExternalRequestLogDateTime = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt");
                _ExternalRequest = value;
            }
        }

        protected static string ExternalResponse
        {
            get
            {
                return _ExternalResponse;
            }
            set
            {
                ExternalResponseLogDateTime = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt");
                _ExternalResponse = value;
            }
        }

        /// <summary>
        /// Each holds the formatted time of the most recent set of the matching payload property.
        /// </summary>
        private static string InternalRequestLogDateTime { get; set; }
        private static string InternalResponseLogDateTime { get; set; }
        private static string ExternalRequestLogDateTime { get; set; }
        private static string ExternalResponseLogDateTime { get; set; }

        /// <summary>
        /// Throws when the host rejects the transfer or any step fails, after logging the payloads.
        /// transferAmountPts is kept unconverted for the database rows and pending request, and
        /// converted only for the outgoing request.
        /// </summary>
        public void TransferFromOVAToMerchant(long merchantRefId, int terminalNodeId, long? masterTransactionId, long transactionId, long transferAmountPts, List<MomoPayTransferAfterDeliveryStatus> merchantTransferNonSettleRequests)
        {
            // These lookups run before the try, so a failure here escapes without the catch's
            // logging; the catch itself also reads terminal and merchant.
            var merchant = MerchantDBHelper.GetMerchant(merchantRefId, false);
            var terminal = TerminalDBHelper.GetTerminal(terminalNodeId);
            MomoPayAccount objMomoPayAccount = null;
            MOMOPayExternalRes momoPayRes;
            MomoPayRefundTxnDetails objMomoPayNoNRefundTxnDetails;
            Currency curreny;
            Guid transRefGuid;
            MOMOPayConfigurations momoPayConfig;
            try
            {
                // The anonymous object's property names come from the variable names, so renaming
                // a parameter changes the logged JSON.
                InternalRequest = JsonConvert.SerializeObject(new
                {
                    merchantRefId,
                    transferAmountPts,
                    transactionId,
                    merchantTransferNonSettleRequests

                });

                // A merchant with no MomoPayAccountId is looked up with id 0.
                objMomoPayAccount = MomoPayAccountDbHelper.GetMomoPayAccount((long)(merchant.MomoPayAccountId ?? 0));

                var transaction = TransactionDBHelper.GetTransaction(transactionId);

                // The currency comes from the cached list, matched on the transaction's CurrencyId
                // rather than on the merchant.
                curreny = CacheManager.Instance.CurrencyList.FirstOrDefault(x => x.Id == transaction.CurrencyId);
                // One GUID per call links the status rows, the RequestReferenceId sent to the
                // host, the callback request and the pending-request key.
                transRefGuid = Guid.NewGuid();
                // Rows are saved before the host is contacted, so they keep the Refund hold
                // marking even if the transfer then fails; an empty list saves nothing and the
                // transfer still goes ahead.
                foreach (var transfeAfterDelivery in merchantTransferNonSettleRequests)
                {
                    transfeAfterDelivery.HoldReason = (int)MomoPayEnums.EnumMomopayCallbackstatus.Refund;
                    transfeAfterDelivery.HoldRequestRefId = transRefGuid;
                    MomoPayTransferAfterDeliveryStatusDbHelper.SaveMomoPayTransfetAfterDeliveryStatus(transfeAfterDelivery);
                }

                // Tells the host this is a MerchantRefund and carries the GUID as the request
                // reference.
                momoPayConfig = new MOMOPayConfigurations
                {
                   TransactionType = MOMOPayConstants.MOMOPayTransactionType.MerchantRefund,
                    RequestReferenceId = transRefGuid.ToString()
                };

                // Converts the stored amount using the currency's DecimalPlace; this converted
                // value is what the request and its messages carry.
                var convertedAmount = AmountConverter.ConvertFromPiaster(transferAmountPts, curreny.DecimalPlace);

                // The payee is identified by the merchant account's mobile number with party type
                // MSISDN, and externalId is the transaction's ID; amount and payeeNote both hold
                // the converted amount as text.
                var disbursementReq = new TransferReq
                {
                    amount = convertedAmount.ToString(),
                    currency = curreny?.Describtion,
                    externalId = transaction.ID.ToString(),
                    payee = new Payer
                    {
                        partyId = objMomoPayAccount.MomoPayMobileNumber,
                        partyIdType = "MSISDN"
                    },
                    payeeNote = convertedAmount.ToString(),
                    payerMessage = string.Format(
                        "Transfer from OVA to Merchant {0} with MerchantId {1} Amount {2} while refund Transaction ID {3}",
                        merchant.MerchantName, merchant.MerchantId, convertedAmount, transaction.ID)

                };

                // Captured before sending, so the request still appears in the logs if the send
                // throws.
                ExternalRequest = JsonConvert.SerializeObject(disbursementReq);

                // Picks the first host whose MessageFormat is WeChat and whose BankId matches the
                // merchant's bank; the null-conditional operators yield null when the factory or
                // list is absent.
                var momopay = MWServer.Instance.HostsFactory?.HostsList?.Where(s => s.MessageFormat == MessageFormat.WeChat).Where(s => s.BankId == merchant.BankId)
                    .FirstOrDefault();

                var externalRes = momopay.SendMessage(disbursementReq, momoPayConfig);

                ExternalResponse = JsonConvert.SerializeObject(externalRes);

                // An explicit cast, so a result of another runtime type throws and lands in the
                // catch, while a null result stays null and is treated as failure below.
                momoPayRes = (MOMOPayExternalRes) externalRes;

                            // Built before the outcome is known; each branch below sets Status and
                            // then saves the same row.
                            objMomoPayNoNRefundTxnDetails = new MomoPayRefundTxnDetails
                            {
                                Stage = (int)MomoPayEnums.EnumMomopayStageAction.TransferAmountToMerchant,
                                MerchantRefId = (long)merchant.MerchantRefId,
                                TerminalNodeId = (long)terminal.NodeId,
                                TransactionAmount = transferAmountPts,
                                DateTime = DateTime.Now,
                                TransactionId = transactionId,
                                MasterTransactionId = masterTransactionId,
                                Reason = "Transfer from OVA to Merchant and waiting for check status"
                            };

                // Only HTTP 202 Accepted counts as success; a null response or any other status
                // code takes the failure path.
                if (momoPayRes is null || momoPayRes.ResponseCode != System.Net.HttpStatusCode.Accepted)
                {


                    objMomoPayNoNRefundTxnDetails.Status = (int)MomoPayEnums.EnumMomopayStatus.Fail;


                  MomoPayRefundTxnDetailsDbHelper.SaveMomoPayRefundTxnDetails(objMomoPayNoNRefundTxnDetails);


                    // Blank payloads are logged as null instead of being encrypted.
                    var internalRequestEnc = !string.IsNullOrWhiteSpace(InternalRequest) ? RC5DataEncryption.EncryptData(InternalRequest) : null;
                    var internalResponseEnc = !string.IsNullOrWhiteSpace(InternalResponse) ? RC5DataEncryption.EncryptData(InternalResponse) : null;
                    var externalRequestEnc = !string.IsNullOrWhiteSpace(ExternalRequest) ? RC5DataEncryption.EncryptData(ExternalRequest) : null;
                    var externalResponseEnc = !string.IsNullOrWhiteSpace(ExternalResponse) ? RC5DataEncryption.EncryptData(ExternalResponse) : null;
                    var messageId = 0;
                    int? countryId = null;
                    int? operatorId = null;
                    var responseId = 0;
                    string mtxCode = null;
                    LogManager.LogCommunicationMessage(internalRequestEnc, internalResponseEnc,
                        externalRequestEnc,
                        externalResponseEnc, messageId, terminal.NodeId, merchant.MerchantRefId, countryId, operatorId,
                        responseId, mtxCode,
                        currCommunicationLogId, "MomoPayTransferFromOVAToMerchant");
                    // The thrown exception carries the host's response text and is caught by the
                    // catch below, which logs the payloads and the exception a second time before
                    // rethrowing.
                    LogManager.LogException(new Exception(momoPayRes?.ResponseStr), currCommunicationLogId);
                    throw new Exception(momoPayRes?.ResponseStr);
                }


                objMomoPayNoNRefundTxnDetails.Status = (int)MomoPayEnums.EnumMomopayStatus.Success;
                MomoPayRefundTxnDetailsDbHelper.SaveMomoPayRefundTxnDetails(objMomoPayNoNRefundTxnDetails);

                // Records HostRefId from the selected host so the later status check can be tied
                // to it, with the same GUID as IdGuid.
                var objMomoPayCallBackRequest = new MomoPayCallBackRequest
                {
                    IdGuid = transRefGuid,
                    CallBackType = (int)MomoPayEnums.EnumMomopayCallbacktype.Transferamounttomerchant,
                    CallBackStatus = (int)MomoPayEnums.EnumMomopayCallbackstatus.Refund,
                    MerchantRefId = merchant.MerchantRefId,
                    TerminalNodeId = terminal.NodeId,
                    MobileNumber = objMomoPayAccount.MomoPayMobileNumber,
                    TransactionId = transactionId,
                    HostRefId = momopay.HostRefId,
                    TransactionAmount = transferAmountPts,
                    MerchantReference = transaction.URN,
                    MasterTransactionId = masterTransactionId,
                };

                MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(objMomoPayCallBackRequest);

                // Scheduled to run five minutes from now and keyed to the host by HostID rather
                // than HostRefId.
                var pendingTransRequest = new PendingRequest
                {
                    RunTime = DateTime.Now.AddMinutes(5),
                    CallBackType = (int)MomoPayEnums.EnumMomopayCallbacktype.Transferamounttomerchant,
                    CallBackStatus = (int)MomoPayEnums.EnumMomopayCallbackstatus.Refund,
                    MerchantRefId = merchant.MerchantRefId,
                    TerminalNodeId = terminal.NodeId,
                    MobileNumber = objMomoPayAccount.MomoPayMobileNumber,
                    TransactionId = transactionId,
                    HostId = momopay.HostID,
                    TransactionAmount = transferAmountPts,
                    MerchantReference = transaction.URN,
                    MasterTransactionId = masterTransactionId
                };

                // Queued under transRefGuid, the same id the host received as RequestReferenceId,
                // so the status check can be matched to this transfer.
                MoMoPayCallBackManager.PendingRequests.TryAdd(transRefGuid, pendingTransRequest);
                // The success path logs the same four payloads in the same way as the failure
                // paths.
                var internalRequestEnc1 = !string.IsNullOrWhiteSpace(InternalRequest) ? RC5DataEncryption.EncryptData(InternalRequest) : null;
                var internalResponseEnc1 = !string.IsNullOrWhiteSpace(InternalResponse) ? RC5DataEncryption.EncryptData(InternalResponse) : null;
                var externalRequestEnc1 = !string.IsNullOrWhiteSpace(ExternalRequest) ? RC5DataEncryption.EncryptData(ExternalRequest) : null;
                var externalResponseEnc1 = !string.IsNullOrWhiteSpace(ExternalResponse) ? RC5DataEncryption.EncryptData(ExternalResponse) : null;
                var messageId1 = 0;
                int? countryId1 = null;
                int? operatorId1 = null;
                var responseId1 = 0;
                string mtxCode1 = null;
                LogManager.LogCommunicationMessage(internalRequestEnc1, internalResponseEnc1,
                    externalRequestEnc1,
                    externalResponseEnc1, messageId1, terminal.NodeId, merchant.MerchantRefId, countryId1, operatorId1,
                    responseId1, mtxCode1,
                    currCommunicationLogId, "MomoPayTransferFromOVAToMerchant");
            }
            catch (Exception ex)
            {
                // Reached both by the rejection thrown above and by any other error in the try,
                // such as a missing currency, account or host.
                var internalRequestEnc = !string.IsNullOrWhiteSpace(InternalRequest) ? RC5DataEncryption.EncryptData(InternalRequest) : null;
                var internalResponseEnc = !string.IsNullOrWhiteSpace(InternalResponse) ? RC5DataEncryption.EncryptData(InternalResponse) : null;
                var externalRequestEnc = !string.IsNullOrWhiteSpace(ExternalRequest) ? RC5DataEncryption.EncryptData(ExternalRequest) : null;
                var externalResponseEnc = !string.IsNullOrWhiteSpace(ExternalResponse) ? RC5DataEncryption.EncryptData(ExternalResponse) : null;
                var messageId = 0;
                int? countryId = null;
                int? operatorId = null;
                var responseId = 0;
                string mtxCode = null;
                LogManager.LogCommunicationMessage(internalRequestEnc, internalResponseEnc,
                    externalRequestEnc,
                    externalResponseEnc, messageId, terminal.NodeId, merchant.MerchantRefId, countryId, operatorId,
                    responseId, mtxCode,
                     currCommunicationLogId, "MomoPayTransferFromOVAToMerchant");
                LogManager.LogException(ex, currCommunicationLogId);
                // Rethrown after logging so the caller still sees the failure.
                throw ex;
            }
        }
    }
}
