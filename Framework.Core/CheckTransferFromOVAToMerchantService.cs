/*
 * Checks with a payment host whether the transfer behind the request's reference id completed,
 * then updates the stored callback, refund and settlement records to match. ExecuteOperation acts
 * only on a stored callback of the check-transfer-from-OVA type that is still Received, picks the
 * host named by that callback, and asks it for the transfer status. A definite failure marks the
 * callback Failed. Any other non-success answer schedules a rerun. A SUCCESSFUL answer stores bulk
 * and AMS transactions, settles each related transfer request and enqueues Hangfire jobs for the
 * money movements. Each return and the exception path save the communication log before leaving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Common.DbPropertyLayer;
using Common.Message.IntegrationMessages;
using Framework.Definitions;
using Framework.Interfaces;
using Common.Message.MoMoPayManagement;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using Common.Constants;
using Common.Message.IntegrationMessages.MOMOPay;
using Hangfire;
using Newtonsoft.Json;

namespace Framework.Core
{
    public class CheckTransferFromOVAToMerchantService<T, R> : SOLRANEXOperationBase<T, R>
        where T : ChkTransferFromOVAToMerchantReq, new()
        where R : ChkTransferFromOVAToMerchantRes, new()
    {
        /// <summary>
        /// Static, so one value is shared by every instance and thread; each save overwrites it
        /// with the latest log id through the out parameter.
        /// </summary>
        private static long currCommunicationLogId;
        /// <summary>
        /// Set on each call from the callback's HostRefId; the Hangfire lambdas further down read
        /// HostID from it.
        /// </summary>
        public HostsCommunicator host { get; set; }

        public override R ExecuteOperation(T requestParameter)
        {
            var response = new R();
            // Built before the try block so the catch can still save it.
            CommunicationLog communicationLog = new CommunicationLog()
            {
                RequestDateTime = DateTime.Now.ToString(),
                ServiceName = "CheckTransferFromOVAToMerchantService",
                MerchantRefId = requestParameter.MerchantRefId,
                TerminalNodeId = requestParameter.TerminalNodeId
            };
            try
            {
                InternalRequest = Newtonsoft.Json.JsonConvert.SerializeObject(requestParameter);
                var callBackRequest =
                    MomoPayCallBackRequestDBHelper.GetMomoPayCallBackRequest(requestParameter.ReferenceId);

                // Guard against reprocessing: a missing callback, a different callback type or any
                // status other than Received skips all work. The method then returns a new R whose
                // Success keeps its default value.
                if (callBackRequest != null &&
                    callBackRequest.CallBackType == (int) enMomoPayCallBackType.CheckTransferFromOVAOfferToMerchant &&
                    callBackRequest.CallBackStatus == (int) enMomoPayCallBackStatus.Received)
                {
                    // If no loaded host has this HostRefId, nothing is sent or saved except the
                    // communication log.
                    host = MWServer.Instance.HostsFactory.HostsList.FirstOrDefault(x=>x.HostRefId==callBackRequest.HostRefId);

                    if (host != null)
                    {
                        var additionalConfigurations = new MOMOPayConfigurations
                        {
                            TransactionType = MOMOPayConstants.MOMOPayTransactionType.GetTransferStatus,
                            RequestReferenceId = requestParameter.ReferenceId.ToString()
                        };
                        ExternalRequest = JsonConvert.SerializeObject(additionalConfigurations);
                        // No message body is passed; the configurations carry the
                        // GetTransferStatus transaction type and the reference id as a string.
                        var messageResponse = host.SendMessage(null, additionalConfigurations);
                        
                        ExternalResponse = JsonConvert.SerializeObject(messageResponse);

                        MOMOPayExternalRes mRes = null;
                        GetTransferStatusRes getTransferStatusRes = null;
                        if (messageResponse != null)
                        {
                            // A direct cast, so a response of another type throws here and lands
                            // in the catch block.
                            mRes = (MOMOPayExternalRes) messageResponse;
                            if (mRes != null && !string.IsNullOrWhiteSpace(mRes.ResponseStr))
                            {
                                // The body is parsed only when it is non-blank, so
                                // getTransferStatusRes stays null for an empty body.
                                getTransferStatusRes =
                                    JsonConvert.DeserializeObject<GetTransferStatusRes>(mRes.ResponseStr);
                            }
                        }
                        
                        // Prepared once and saved in all three outcomes, each with its own Status;
                        // only the success path replaces TransactionId with the bulk transaction
                        // id.
                        var refundTransaction = new MomoPayRefundTxnDetails()
                        {
                            DateTime = DateTime.Now,
                            MasterTransactionId = callBackRequest.MasterTransactionId,
                            MerchantRefId = callBackRequest.MerchantRefId.GetValueOrDefault(),
                            TerminalNodeId = callBackRequest.TerminalNodeId.GetValueOrDefault(),
                            Stage = (short) enSettlementAfterDeliveryStage.VerifyOVAToMerchantFeesAndTransfer,
                            TransactionAmount = callBackRequest.TransactionAmount,
                            TransactionId = callBackRequest.TransactionId,
                            Reason = "Check Transfer From OVA To Merchant"
                        };
                        // A null TransactionId becomes 0. The result supplies CurrencyId and URN
                        // to the bulk transaction on the success path.
                        var transaction = TransactionDBHelper.GetTransaction(callBackRequest.TransactionId.GetValueOrDefault());
                        // Success needs all four of these: a response, a non-null body, HTTP 200,
                        // and a parsed status of exactly "SUCCESSFUL". For example, a 200 with
                        // status "PENDING" enters this block.
                        if (messageResponse == null || mRes == null || mRes.ResponseStr == null ||
                            !(mRes.ResponseCode == HttpStatusCode.OK && getTransferStatusRes != null &&
                              getTransferStatusRes.status == "SUCCESSFUL"))
                        {
                            callBackRequest.ResponseStr = mRes?.ResponseStr;
                            callBackRequest.IsProcessing = false;
                            // Only these count as a final failure: 500, 400, 404, or a 200 whose
                            // status is "FAILED". A 200 with "PENDING", a 503 or a null response
                            // take the else branch instead.
                            if (mRes != null && (mRes.ResponseCode == HttpStatusCode.InternalServerError ||
                                                 mRes.ResponseCode == HttpStatusCode.BadRequest ||
                                                 mRes.ResponseCode == HttpStatusCode.NotFound ||
                                                 (mRes.ResponseCode == HttpStatusCode.OK && getTransferStatusRes != null &&
                                                  getTransferStatusRes.status == "FAILED")))
                            {
                                callBackRequest.CallBackStatus = (int) enMomoPayCallBackStatus.Failed;
                                MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(callBackRequest);
                                // Dropping the pending entry stops the callback manager from
                                // tracking this reference any further.
                                MoMoPayCallBackManager.PendingRequests.TryRemove(requestParameter.ReferenceId,
                                    out PendingRequest temp);
                                refundTransaction.Status = (int) enRefundTransferStatus.Reject;
                                MomoPayRefundTxnDetailsDbHelper.SaveMomoPayRefundTxnDetails(refundTransaction);
                                response.Success = SuccessEnum.Failure;
                                InternalResponse = Newtonsoft.Json.JsonConvert.SerializeObject(response);
                                var communicationRes = communicationLog;
                                
                                SaveCommunicationLogsAndExceptionLogs(communicationRes, out currCommunicationLogId);
                                return response;
                            }
                            else
                            {
                                // The rerun is queued at the same stage. The status is put back to
                                // Received so that the guard at the top accepts the next attempt.
                                MoMoPayCallBackManager.ToReRunAgain(requestParameter.ReferenceId,
                                    (int)enSettlementAfterDeliveryStage.VerifyOVAToMerchantFeesAndTransfer);
                                
                                callBackRequest.CallBackStatus = (int) enMomoPayCallBackStatus.Received;
                                MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(callBackRequest);
                                refundTransaction.Status = (int) enRefundTransferStatus.Refund;
                                MomoPayRefundTxnDetailsDbHelper.SaveMomoPayRefundTxnDetails(refundTransaction);
                                response.Success = SuccessEnum.Refund;
                                InternalResponse = Newtonsoft.Json.JsonConvert.SerializeObject(response);
                                var communicationRes = communicationLog;
                                
                                SaveCommunicationLogsAndExceptionLogs(communicationRes, out currCommunicationLogId);
                                return response;
                            }
                        }

                        // On this path mRes is non-null and the status is SUCCESSFUL, so reading
                        // ResponseStr is safe. The status is saved as Successfull before any money
                        // records are stored, so a repeated call fails the guard.
                        callBackRequest.IsProcessing = false;
                        callBackRequest.CallBackStatus = (int) enMomoPayCallBackStatus.Successfull;
                        callBackRequest.ResponseStr = mRes.ResponseStr;
                        MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(callBackRequest);
                        var merchant = MerchantDBHelper.GetMerchant(callBackRequest.MerchantRefId.GetValueOrDefault());
                        // A null terminal node id becomes 0 before it is converted to int.
                        var terminal = TerminalDBHelper.GetTerminal(int.Parse(callBackRequest.TerminalNodeId
                            .GetValueOrDefault().ToString()));
                        //Store MOMOPay Bulk Transaction
                        var bulkTransaction = MomoPayShared.StoreTransaction(merchant, terminal,
                            callBackRequest.TransactionAmount,
                            (short) transaction.CurrencyId.GetValueOrDefault(), transaction.URN, host);
                        //Store AMS Bulk Transaction
                        MomoPayShared.StoreAMSTransaction(merchant, terminal, bulkTransaction,
                            callBackRequest.TransactionAmount, bulkTransaction.Amount.GetValueOrDefault());
                        // Hangfire evaluates the job arguments when Enqueue is called and
                        // serializes them, so settlement runs later on copies of
                        // getTransferStatusRes and bulkTransaction.
                        BackgroundJob.Enqueue(() =>
                            MomoPayShared.SettleBulkTransaction(getTransferStatusRes, bulkTransaction));

                        // Fetches the transfer requests linked to this merchant and reference id.
                        // Each one is settled against the single bulk transaction.
                        var merchantsSharedOVA = MomoPayTransferAfterDeliveryStatusDbHelper.
                            solranex_GetTransferRequests(long.Parse(callBackRequest.MerchantRefId.ToString()),
                                null, requestParameter.ReferenceId);
                        foreach (var item in merchantsSharedOVA)
                        {
                            //Refund Transaction
                            var refundAmsTransaction =
                                AMSTransactionsDBHelper.GetAMSTransactionByTxnId(item.TransactionId);
                            // The original AMS row is marked settled first, then mirrored by a
                            // Refund row with negated amounts. For example, Amount 100 and
                            // NetAmount 95 become -100 and -95, with every fee set to zero.
                            refundAmsTransaction.IsSettled = true;
                            AMSTransactionsDBHelper.SaveAMSTransaction(refundAmsTransaction);
                            var refundTransfaction = new AMSTransactions()
                            {
                                TxnId = refundAmsTransaction.TxnId,
                                TransactionTypeId = (short) enTransactionType.Refund,
                                Amount = refundAmsTransaction.Amount * -1,
                                CRDRType = 0.0M,
                                MDRCalcValue = 0.0M,
                                ConvFees = 0.0M,
                                Tips = 0.0M,
                                AcqFees = 0.0M,
                                NetAmount = refundAmsTransaction.NetAmount * -1,
                                CreateDateTime = DateTime.Now,
                                UpdateDateTime = DateTime.Now,
                                ConsumerAmount = 0.0M,
                                MerchantRefID = refundAmsTransaction?.MerchantRefID,
                                IsSettled = true,
                                IsWithdrawal = true,
                                IsSuspect = false,
                                ExternalReferenceId = getTransferStatusRes?.financialTransactionId
                            };
                            AMSTransactionsDBHelper.SaveAMSTransaction(refundTransfaction);

                            // Links the request to the bulk transaction so the settlement can be
                            // traced back.
                            item.HoldReason = (int) enMomoPayHoldReason.SharedTansactionsBalanceCheck;
                            item.IsSettled = true;
                            item.SettlementTransactionId = bulkTransaction.ID;
                            MomoPayTransferAfterDeliveryStatusDbHelper.SaveMomoPayTransfetAfterDeliveryStatus(item);

                            var merchantReq = MomoPaySettelmentAfterDeliveryDbHelper
                                .GetByTxnIdAndMerchantRefId(item.TransactionId, item.MerchantRefId);
                            // The matching settlement-after-delivery record is marked settled. Its
                            // amounts are then reduced by what was already refunded.
                            merchantReq.IsSettled = true;
                            MomoPaySettelmentAfterDeliveryDbHelper.SaveMomoPaySettelmentAfterDelivery(merchantReq);
                            //Store Delivery Amount Transaction.
                            var deliveryAmount = merchantReq.DeliveryAmount - item.RefundDeliveryAmount;
                            // The delivery amount sent is DeliveryAmount minus
                            // RefundDeliveryAmount; for example, 50 - 10 transfers 40.
                            BackgroundJob.Enqueue(() => MomoPayShared.TransferDeliveryAmount(merchantReq,
                                this.host.HostID, deliveryAmount));
                            //Transfer Logistic Fees
                            var logisticAmount =
                                (merchantReq.LogisticFeesAmount ?? 0) - item.RefundedLogisticFees;
                            // A null LogisticFeesAmount is treated as 0; for example, fees of 20
                            // with 5 already refunded transfer 15.
                            BackgroundJob.Enqueue(() => MomoPayShared.TransferLogisticFees(merchantReq,
                                this.host.HostID, logisticAmount));
                            //Transfer Commission Amount
                            var commMerchant = MerchantDBHelper.GetBankCommissionMerchant(host.BankId.GetValueOrDefault());
                            if (commMerchant != null)
                            {
                                var mAccount = MomoPayAccountDbHelper.GetMomoPayAccount(commMerchant.MomoPayAccountId.GetValueOrDefault());
                                if (mAccount?.AllowTransferCommissionAmount == true)
                                    BackgroundJob.Enqueue(() =>
                                        MomoPayShared.TransferCommissionAmount(merchantReq,
                                            this.host.HostID));
                            }
                        }

                        // The record for the request's own TransactionId is tied to the bulk
                        // transaction and to this reference id.
                        var lastCheck = MomoPayTransferAfterDeliveryStatusDbHelper.GetByTxnId(requestParameter.TransactionId);
                        lastCheck.SettlementTransactionId = bulkTransaction.ID;
                        lastCheck.HoldRequestRefId = requestParameter.ReferenceId;
                        MomoPayTransferAfterDeliveryStatusDbHelper.SaveMomoPayTransfetAfterDeliveryStatus(lastCheck);

                        refundTransaction.Status = (int) enRefundTransferStatus.Success;
                        refundTransaction.TransactionId = bulkTransaction.ID;
                        MomoPayRefundTxnDetailsDbHelper.SaveMomoPayRefundTxnDetails(refundTransaction);

                        response.Success = SuccessEnum.Success;

                        // Looks for other callbacks of either check-transfer type for this
                        // merchant that are still Received or Settling. The current callback is
                        // already Successfull, so it does not count.
                        var checkNotReceivedBefore = MomoPayCallBackRequestDBHelper.GetCallBackRequestByMerchantRefId(merchant.MerchantRefId)
                            .Where(x=>(x.CallBackType == (int) enMomoPayCallBackType.CheckTransferFromOVAOfferToMerchant ||
                                      x.CallBackType == (int) enMomoPayCallBackType.CheckTransferToOVAFromMerchant) &&
                            (x.CallBackStatus == (int) enMomoPayCallBackStatus.Received ||
                             x.CallBackStatus == (int) enMomoPayCallBackStatus.Settling))?.Any();

                        // The balance check runs only when no such callback is outstanding, with 0
                        // as the last argument.
                        if (checkNotReceivedBefore != true)
                        {
                            MomoPayShared.CheckMerchantBalance(merchant.MerchantRefId, terminal.NodeId,
                                bulkTransaction.ID, merchant.BankId, 0);
                        }

                    }
                }

                // This point is reached after a success, or when the guard or the host lookup
                // stops processing.
                InternalResponse = Newtonsoft.Json.JsonConvert.SerializeObject(response);
                var communicationRes1 = communicationLog;
                SaveCommunicationLogsAndExceptionLogs(communicationRes1, out currCommunicationLogId);
                return response;
            }
            catch (Exception ex)
            {
                // The exception is recorded for the log before the log is saved, then it is
                // rethrown to the caller.
                this.ListExceptionDetails.Add(new ExceptionDetails(ex));
                var communicationRes= communicationLog;
                SaveCommunicationLogsAndExceptionLogs(communicationRes,
                    out currCommunicationLogId);
                throw ex;
            }
        }
    }
}
