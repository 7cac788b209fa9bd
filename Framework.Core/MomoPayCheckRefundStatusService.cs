/*
 * Checks the status of a pending MoMoPay refund with its host and records the result. A callback
 * record is looked up by the request's ReferenceId, and the rest runs only when it is a pending
 * refund callback whose host is registered. The host is sent a check-refund-status message, and
 * its JSON reply is parsed. An HTTP 200 reply with status SUCCESSFUL posts return transactions,
 * balance updates, settlement rows and a refund detail record. A 500, 400 or 404 reply marks the
 * callback failed, and any other outcome requeues it unless the reply says FAILED. Every path
 * returns a default-constructed response.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.IntegrationMessages.MOMOPay;
using Common.Message.MoMoPayManagement;
using Common.Response;
using Framework.Definitions;
using Framework.Manager;
using Framework.Manager.Redis;
using MeezaDigitalIntegrationAdapter;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Framework.Core
{
    /// <summary>
    /// Closes the generic operation over its concrete request and response message types.
    /// </summary>
    public class MomoPayCheckRefundStatusService : MomoPayCheckRefundStatusService<MomoPayCheckRefundStatusReq, MomoPayCheckRefundStatusRes>
    {
    }

    /// <summary>
    /// The new() constraints let ExecuteOperation construct the response with new R().
    /// </summary>
    public class MomoPayCheckRefundStatusService<T, R> : SOLRANEXOperationBase<T, R>
        where T : MomoPayCheckRefundStatusReq, new()
        where R : MomoPayCheckRefundStatusRes, new()
    {
        /// <summary>
        /// Receives, as an out argument, the id assigned each time
        /// SaveCommunicationLogsAndExceptionLogs stores a log.
        /// </summary>
        private long currCommunicationLogId;

        public override R ExecuteOperation(T requestParameter)
        {
            R response = new R();

            // This is serialized before the try block, so the exception log written in the catch
            // still carries the incoming request.
            InternalRequest = JsonConvert.SerializeObject(requestParameter);

            try
            {
                var callBackRequest = MomoPayCallBackRequestDBHelper.GetMomoPayCallBackRequest(requestParameter.ReferenceId);

                // Both conditions use ?., so a missing callback fails the check. Callbacks of
                // another type, or ones no longer pending, fall to the final else and return
                // without any log.
                if (callBackRequest?.CallBackType == (int)MomoPayTransactionType.RequestRefund && callBackRequest?.CallBackStatus == (int)MomoPayCallBackStatus.Pending)
                {
                    // The host is matched by the HostRefId stored on the callback. If no host
                    // matches, the result is null and the code skips to the log-only return
                    // further down.
                    HostsCommunicator objHost = MWServer.Instance.HostsFactory.HostsList.FirstOrDefault(x => x.HostRefId == callBackRequest.HostRefId);

                    if (objHost != null)
                    {
                        MessageFormatId = (int)objHost.MessageFormat;
                        MessageTypeId = (int)objHost.MessageType;

                        // These settings carry everything the host needs for this call. The
                        // reference id goes in as a string, and the message argument to
                        // SendMessage is null.
                        MOMOPayConfigurations additionalConfigurations = new MOMOPayConfigurations()
                        {
                            TransactionType = MOMOPayConstants.MOMOPayTransactionType.MOMOPayCheckRefundStatus,
                            RequestReferenceId = requestParameter.ReferenceId.ToString(),
                            BaseURL = requestParameter.BaseURL
                        };

                        ExternalRequest = JsonConvert.SerializeObject(additionalConfigurations);

                        var responseBase = objHost.SendMessage(null, additionalConfigurations);

                        // This is serialized before the cast, so the raw host result is recorded
                        // even when it is null or of an unexpected type.
                        ExternalResponse = JsonConvert.SerializeObject(responseBase);

                        MOMOPayExternalRes ExternalRes = null;
                        MomoPayRefundStatusRes responseObj = null;
                        if (responseBase != null)
                        {
                            // A direct cast throws InvalidCastException if the host returns
                            // another response type. That exception reaches the catch block, where
                            // it is logged and rethrown.
                            ExternalRes = (MOMOPayExternalRes)responseBase;

                            // A blank ResponseStr leaves responseObj null, which excludes the
                            // success branch below.
                            if (ExternalRes != null && !string.IsNullOrWhiteSpace(ExternalRes.ResponseStr))
                            {
                                responseObj = JsonConvert.DeserializeObject<MomoPayRefundStatusRes>(ExternalRes.ResponseStr);
                            }
                        }

                        // Success needs HTTP 200 and a Status exactly equal to "SUCCESSFUL" under
                        // an ordinal, case-sensitive comparison. A 200 reply saying "PENDING"
                        // falls to the last else and is requeued.
                        if (responseBase != null && ExternalRes != null && ExternalRes.ResponseStr != null && ExternalRes.ResponseCode == HttpStatusCode.OK && responseObj != null && responseObj.Status == "SUCCESSFUL")
                        {
                            var merchant = MerchantDBHelper.GetMerchant(requestParameter.MerchantRefId, false);
                            // The node id passes through its string form. A value that does not
                            // parse as an Int32 throws, and the exception ends in the catch block.
                            var terminal = TerminalDBHelper.GetTerminal(int.Parse(requestParameter.TerminalNodeId.ToString()));
                            // The original transaction supplies the currency and URN for the
                            // return transaction. It is dereferenced without a null check.
                            var originalTransaction = TransactionDBHelper.GetTransaction(requestParameter.TransactionId);

                            // The gross refund is the goods amount plus the delivery amount, with
                            // a null delivery amount counting as 0. For example, 150 + 20 gives
                            // 170, and 150 + null gives 150.
                            long refundTransactionId = StoreTransaction(merchant, terminal, requestParameter.TransactionAmount + requestParameter.TransactionDeliveryAmount.GetValueOrDefault(), objHost, originalTransaction.CurrencyId.GetValueOrDefault(), originalTransaction.URN);
                            // The saved row is reloaded by its new id so the balance posting gets
                            // the stored transaction and its ID.
                            var refundTransaction = TransactionDBHelper.GetTransaction(refundTransactionId);

                            // The gross amount is posted with only the goods amount as net and an
                            // MDR of 0. With 150 goods and 20 delivery, this is 170 gross and 150
                            // net.
                            StoreAMSTransaction(merchant, terminal, refundTransaction, requestParameter.TransactionAmount + requestParameter.TransactionDeliveryAmount.GetValueOrDefault(), requestParameter.TransactionAmount, 0m);

                            // The settlement is looked up by the original transaction id with no
                            // merchant filter. If none exists, no split rows are written, but the
                            // refund detail below is still saved.
                            var settlement = MomoPaySettelmentAfterDeliveryDbHelper.GetByTxnIdAndMerchantRefId(requestParameter.TransactionId, null);
                            if (settlement != null)
                            {
                                // The refund is split into two settlement rows. One carries the
                                // goods amount and logistic fees, and the other carries a zero
                                // amount with the delivery amount.
                                var refundSettlement = new MomoPaySettelmentAfterDelivery();
                                var deliverySettlement = new MomoPaySettelmentAfterDelivery();

                                // These chained assignments give both rows the same merchant,
                                // terminal and master link. They also point both rows at the new
                                // refund transaction and, through OriginalId, at the original
                                // settlement row.
                                refundSettlement.MerchantRefId = deliverySettlement.MerchantRefId = requestParameter.MerchantRefId;
                                refundSettlement.TerminalNodeId = deliverySettlement.TerminalNodeId = requestParameter.TerminalNodeId;
                                refundSettlement.TransactionId = deliverySettlement.TransactionId = refundTransactionId;
                                refundSettlement.IsRefund = deliverySettlement.IsRefund = true;
                                refundSettlement.OriginalId = deliverySettlement.OriginalId = settlement.Id;
                                refundSettlement.MasterTransactionId = deliverySettlement.MasterTransactionId = settlement.MasterTransactionId;

                                // The amount is converted through its string form, so it must
                                // format as a whole number for long.Parse to succeed. Otherwise
                                // the exception reaches the catch block.
                                refundSettlement.Amount = long.Parse(requestParameter.TransactionAmount.ToString());
                                refundSettlement.LogisticFeesAmount = requestParameter.TransactionLogisticFees;

                                deliverySettlement.Amount = 0;
                                deliverySettlement.DeliveryAmount = requestParameter.TransactionDeliveryAmount.GetValueOrDefault();

                                MomoPaySettelmentAfterDeliveryDbHelper.SaveMomoPaySettelmentAfterDelivery(refundSettlement);
                                MomoPaySettelmentAfterDeliveryDbHelper.SaveMomoPaySettelmentAfterDelivery(deliverySettlement);
                            }

                            // This records the successful refund-status stage against the
                            // request's master and child transaction ids.
                            MomoPayRefundTxnDetailsDbHelper.SaveMomoPayRefundTxnDetails(new MomoPayRefundTxnDetails()
                            {
                                MasterTransactionId = requestParameter.MasterTransactionId,
                                TransactionId = requestParameter.TransactionId,
                                MerchantRefId = requestParameter.MerchantRefId,
                                TerminalNodeId = requestParameter.TerminalNodeId,
                                Stage = (int)MomoPayTransactionStage.GetRefundStatus,
                                Status = (int)MomoPayTransactionStatus.Successful,
                                DateTime = DateTime.Now,
                                TransactionAmount = requestParameter.TransactionAmount,
                                TransactionDeliveryAmount = requestParameter.TransactionDeliveryAmount,
                                TransactionLogisticFees = requestParameter.TransactionLogisticFees
                            });

                            // A missing master id becomes 0 through GetValueOrDefault before the
                            // sub-merchant rows are fetched.
                            var subMerchantsData = MomoPaySettelmentAfterDeliveryDbHelper.GetAllMasterTransactionSubMerchantsData(requestParameter.MasterTransactionId.GetValueOrDefault());
                            // A null or empty result skips the master-level refund.
                            if (subMerchantsData?.Any() == true)
                            {
                                // Delivered rows are those with DeliveryOriginalId, and refunded
                                // rows are those with OriginalId. A row having both counts in both
                                // sums.
                                var deliveredItems = subMerchantsData.Where(x => x.DeliveryOriginalId.HasValue).ToList();
                                var refundedItems = subMerchantsData.Where(x => x.OriginalId.HasValue).ToList();

                                // The master is refunded only when the refunded total equals the
                                // delivered total. With deliveries of 100 and 50, refunds
                                // totalling 150 trigger it and 100 does not. If neither set has
                                // rows, both sums are 0 and the master refund also runs.
                                if (deliveredItems.Sum(x => x.Amount) == refundedItems.Sum(x => x.Amount))
                                {
                                    var masterTransaction = TransactionDBHelper.GetTransaction(requestParameter.MasterTransactionId.GetValueOrDefault());
                                    var masterAMSTransaction = AMSTransactionsDBHelper.GetAMSTransactionByTxnId(requestParameter.MasterTransactionId.GetValueOrDefault());
                                    var masterMerchant = MerchantDBHelper.GetMerchant(masterTransaction.MerchantRefId.GetValueOrDefault(), false);
                                    var masterTerminal = TerminalDBHelper.GetTerminal(masterTransaction.TerminalNodeId.GetValueOrDefault());

                                    // The master refund is a return transaction for the master's
                                    // full amount, using the master's currency and URN and the
                                    // same host.
                                    var masterRefundTransaction = TransactionDBHelper.GetTransaction(StoreTransaction(masterMerchant, masterTerminal, masterTransaction.Amount.GetValueOrDefault(), objHost, masterTransaction.CurrencyId.GetValueOrDefault(), masterTransaction.URN));

                                    // The net amount comes from the master's existing AMS record
                                    // rather than being recalculated.
                                    StoreAMSTransaction(masterMerchant, masterTerminal, masterRefundTransaction, masterTransaction.Amount.GetValueOrDefault(), masterAMSTransaction.NetAmount, 0m);
                                }
                            }
                        }
                        else if (ExternalRes != null && (ExternalRes.ResponseCode == HttpStatusCode.InternalServerError || ExternalRes.ResponseCode == HttpStatusCode.BadRequest || ExternalRes.ResponseCode == HttpStatusCode.NotFound))
                        {
                            // These HTTP codes fail the callback at once, without looking at the
                            // body's status. IsProcessing is cleared so the record is no longer
                            // marked as in progress.
                            callBackRequest.ResponseStr = ExternalRes?.ResponseStr;
                            callBackRequest.IsProcessing = false;
                            callBackRequest.CallBackStatus = (int)MomoPayCallBackStatus.Failed;
                            MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(callBackRequest);

                            PendingRequest pendingRequest;
                            // Removing the entry keyed by ReferenceId takes this reference out of
                            // the in-memory pending set.
                            MoMoPayCallBackManager.PendingRequests.TryRemove(requestParameter.ReferenceId, out pendingRequest);
                            // The failure detail stores the host's response string as the reason.
                            MomoPayRefundTxnDetailsDbHelper.SaveMomoPayRefundTxnDetails(new MomoPayRefundTxnDetails()
                            {
                                MasterTransactionId = requestParameter.TransactionId,
                                TransactionId = requestParameter.TransactionId,
                                MerchantRefId = requestParameter.MerchantRefId,
                                TerminalNodeId = requestParameter.TerminalNodeId,
                                Stage = (int)MomoPayTransactionStage.GetRefundStatus,
                                Status = (int)MomoPayTransactionStatus.Failed,
                                Reason = responseBase == null ? "Empty response for get refund status" : ExternalRes.ResponseStr,
                                DateTime = DateTime.Now,
                                TransactionAmount = requestParameter.TransactionAmount,
                                TransactionDeliveryAmount = requestParameter.TransactionDeliveryAmount,
                                TransactionLogisticFees = requestParameter.TransactionLogisticFees
                            });
                            MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(callBackRequest);
                        }
                        else
                        {
                            // This covers every other outcome: a null host result, other HTTP
                            // codes, or a 200 reply whose status is not SUCCESSFUL.
                            callBackRequest.ResponseStr = ExternalRes?.ResponseStr;
                            callBackRequest.IsProcessing = false;

                            // Only an explicit "FAILED" ends the callback. A null responseObj, for
                            // example after an empty reply, keeps it pending.
                            if (responseObj?.Status != "FAILED")
                            {
                                // The callback stays pending and is requeued, with 1 passed when
                                // the host has ManualCheckStatus set and 10 otherwise.
                                callBackRequest.CallBackStatus = (int)MomoPayCallBackStatus.Pending;
                                // requeue again for manual and automatic
                                MoMoPayCallBackManager.ToReRunAgain(requestParameter.ReferenceId, objHost.ManualCheckStatus ? 1 : 10);
                            }
                            else
                            {
                                MomoPayRefundTxnDetailsDbHelper.SaveMomoPayRefundTxnDetails(new MomoPayRefundTxnDetails()
                                {
                                    MasterTransactionId = requestParameter.TransactionId,
                                    TransactionId = requestParameter.TransactionId,
                                    MerchantRefId = requestParameter.MerchantRefId,
                                    TerminalNodeId = requestParameter.TerminalNodeId,
                                    Stage = (int)MomoPayTransactionStage.GetRefundStatus,
                                    Status = (int)MomoPayTransactionStatus.Failed,
                                    Reason = responseBase == null ? "Empty response for get refund status" : ExternalRes.ResponseStr,
                                    DateTime = DateTime.Now,
                                    TransactionAmount = requestParameter.TransactionAmount,
                                    TransactionDeliveryAmount = requestParameter.TransactionDeliveryAmount,
                                    TransactionLogisticFees = requestParameter.TransactionLogisticFees
                                });

                                callBackRequest.CallBackStatus = (int)MomoPayCallBackStatus.Failed;

                                PendingRequest pendingRequest;
                                // The in-memory pending entry is removed using the callback's
                                // IdGuid as the key.
                                MoMoPayCallBackManager.PendingRequests.TryRemove(callBackRequest.IdGuid, out pendingRequest);
                            }
                            // One save covers both sub-branches, persisting the cleared
                            // IsProcessing flag and the pending or failed status.
                            MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(callBackRequest);
                        }

                        // This serializes the untouched default response. The log is written after
                        // any of the three host outcomes.
                        InternalResponse = JsonConvert.SerializeObject(response);
                        CommunicationLog technicalLogData = FillCommunicationLogObj(requestParameter);

                        SaveCommunicationLogsAndExceptionLogs(technicalLogData, out currCommunicationLogId, null);
                        return response;
                    }

                    // This is reached only when no host matched the callback. The log is saved
                    // without the external request or response having been set.
                    InternalResponse = JsonConvert.SerializeObject(response);
                    CommunicationLog technicalLogData2 = FillCommunicationLogObj(requestParameter);

                    SaveCommunicationLogsAndExceptionLogs(technicalLogData2, out currCommunicationLogId, null);
                    return response;
                }
                else
                {
                    return response;
                }
            }
            catch (Exception ex)
            {
                // The exception is added to the details before the log is built, so it is stored
                // with the log. Then `throw;` rethrows it with its original stack trace.
                InternalResponse = JsonConvert.SerializeObject(response);
                ListExceptionDetails.Add(new ExceptionDetails(ex));
                CommunicationLog technicalLogData = FillCommunicationLogObj(requestParameter);
                SaveCommunicationLogsAndExceptionLogs(technicalLogData, out currCommunicationLogId, null);
                throw;
            }
        }

        /// <summary>
        /// Store Transactions
        /// </summary>
        /// <param name="merchant"></param>
        /// <param name="terminal"></param>
        /// <param name="amountTxn"></param>
        /// <param name="host"></param>
        /// <param name="currencyId"></param>
        /// <param name="urn"></param>
        /// <returns></returns>
        private long StoreTransaction(Merchant merchant, Terminal terminal, decimal amountTxn, HostsCommunicator host, int currencyId, string urn)
        {
            // The new row is a return transaction dated now, carrying the MiGS success action code
            // as its response code. SaveTransaction's return value is passed back as the new id.
            return TransactionDBHelper.SaveTransaction(new Transaction
            {
                Date = DateTime.Now,
                Amount = Convert.ToDecimal(amountTxn),
                MerchantId = merchant.MerchantId,
                MerchantRefId = merchant.MerchantRefId,
                TerminalId = terminal.TerminalId,
                TerminalNodeId = terminal.NodeId,
                CurrencyId = (short)currencyId,
                ResponseCode = Convert.ToInt32(MiGSConstants.SuccessActionCode),
                TxnTypeId = (int)TransactionType.ReturnTransaction,
                MerchantName = merchant.MerchantName,
                AggregatorId = merchant.AggregatorId,
                HostRefId = host.HostRefId,
                URN = urn,
            });
        }

        /// <summary>
        /// Store Transactions AMS
        /// </summary>
        /// <param name="merchant"></param>
        /// <param name="terminal"></param>
        /// <param name="transaction"></param>
        /// <param name="amount"></param>
        /// <param name="netAmount"></param>
        /// <param name="mdrValue"></param>
        private void StoreAMSTransaction(Merchant merchant, Terminal terminal, Transaction transaction, decimal amount, decimal netAmount, decimal mdrValue = 0m)
        {
            // Only a configured value that bool.TryParse accepts as true turns on flooring. A
            // missing or unparsable value leaves flag false. When flooring applies, a net amount
            // of 150.75 becomes 150.
            bool.TryParse(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.NotAllowedForPts, merchant.BankId), out bool flag);
            if (flag)
            {
                netAmount = Math.Floor(netAmount);
            }

            var shadowBalanceObj = new ValidateShadowBalance();
            // The limit check runs first with false as its second argument, and the success
            // posting follows with identical request contents.
            shadowBalanceObj.ShadowBalanceCheckLimit(new Common.Message.BalanceManagement.ValidateShadowBalanceReq
            {
                CurrencyId = transaction.CurrencyId.HasValue ? (int?)transaction.CurrencyId.GetValueOrDefault() : null,
                CurrentMerchant = merchant,
                MDRValue = mdrValue,
                TxnAmount = amount.ToString(),
                NetAmount = netAmount,
                TerminalId = terminal.TerminalId.ToString(),
                Transaction = transaction,
                TrxnId = transaction.ID,
                TxnTypeId = (int)TransactionType.ReturnTransaction,
            }, false);

            shadowBalanceObj.ShadowBalanceSuccess(new Common.Message.BalanceManagement.ValidateShadowBalanceReq
            {
                CurrencyId = transaction.CurrencyId.HasValue ? (int?)transaction.CurrencyId.GetValueOrDefault() : null,
                CurrentMerchant = merchant,
                MDRValue = mdrValue,
                TxnAmount = amount.ToString(),
                NetAmount = netAmount,
                TerminalId = terminal.TerminalId.ToString(),
                Transaction = transaction,
                TrxnId = transaction.ID,
                TxnTypeId = (int)TransactionType.ReturnTransaction,
            });

        }

        #region Private Methods

        /// <summary>
        /// The log is tied to the master transaction id when IsMaster is set, and to the child
        /// transaction id otherwise.
        /// </summary>
        public override CommunicationLog FillCommunicationLogObj(T request)
        {
            return new CommunicationLog
            {
                RequestDateTime = DateTime.Now.ToString(),
                TransactionLogId = ((MomoPayCheckRefundStatusReq)request).IsMaster ? ((MomoPayCheckRefundStatusReq)request).MasterTransactionId : ((MomoPayCheckRefundStatusReq)request).TransactionId,
                MerchantRefId = ((MomoPayCheckRefundStatusReq)request).MerchantRefId,
                TerminalNodeId = (int)((MomoPayCheckRefundStatusReq)request).TerminalNodeId,
            };
        }

        #endregion
    }
}
