/*
 * Checks whether a MoMo Pay request-to-pay collection from a merchant into the OVA has completed,
 * and settles the outcome. ExecuteOperation loads the stored guarantee callback and queries the
 * host for its R2P status. When the collection is not confirmed, it weighs the merchant's
 * unsettled balance against its debt and either fails, retries or hands the remainder to
 * SettleMerchantWithOVAService. When it is confirmed, it records a bulk transaction, reverses the
 * held AMS entries and queues Hangfire jobs for delivery, logistic and commission transfers. Each
 * handled outcome writes a refund detail row and a communication log.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message;
using Common.Message.CubeMessages;
using Common.Message.IntegrationMessages.MOMOPay;
using Common.Message.IntegrationMessages;
using Common.Message.MoMoPayManagement;
using Common.Message.MTNRefund;
using Common.Message;
using Common.Utilities;
using Framework.Core.MerchantManagement;
using Framework.Definitions;
using Framework.Interfaces;
using Framework.Manager;
using SOLRANEX.Adapters;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.HostsCommunicatorEngine;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Common.DbPropertyLayer;
using System.Data;
using Common.Constants;
using Newtonsoft.Json;
using Hangfire;
using System.Net;
using SOLRANEX.DBHelper;
using Common.CIMClientService;
using Common.TransactionExportService;
using Common.ExternalIntegrationClientService;
using Common.ExternalIntegrationClientService.MOMOPay;
using CIMClasses;


namespace Framework.Core
{
    /// <summary>
    /// Operation for one callback request, named by requestParameter.Id; it does nothing unless
    /// that callback is a successful guarantee.
    /// </summary>
    public class MTNR2PMerchantToOVAStatusService<T, R> : SOLRANEXOperationBase<T, R>
        where T : MTNR2PMerchantToOVAStatusReq, new()
        where R : MTNR2PMerchantToOVAStatusRes, new()
    {
        /// <summary>
        /// Receives the id from each SaveCommunicationLogsAndExceptionLogs call and is overwritten
        /// by the next save.
        /// </summary>
        long currCommunicationLogId = 0;
        /// <summary>
        /// Returns serviceRes without writing a communication log when the callback does not
        /// qualify or the host is not found.
        /// </summary>
        public override R ExecuteOperation(T requestParameter)
        {
            R serviceRes = new R();
            // The int.Parse calls run before the try block, so a failure to parse MerchantRefId or
            // TerminalNodeId is thrown without being logged.
            CommunicationLog commnicationLogProp = new CommunicationLog()
            { RequestDateTime = DateTime.Now.ToString(), ServiceName = "MTNR2PMerchantToOVAStatusService", MerchantRefId = int.Parse(requestParameter.MerchantRefId.ToString()), TerminalNodeId = int.Parse(requestParameter.TerminalNodeId.ToString()) };
            try
            {
                // The callback row is the state this method moves forward by setting its
                // CallBackStatus and IsProcessing and saving it again.
                MomoPayCallBackRequest callBackRequest = MomoPayCallBackRequestDBHelper.GetMomoPayCallBackRequest(requestParameter.Id);
                InternalRequest = JsonConvert.SerializeObject(callBackRequest);
                // Only a Gurantee callback already in SuccessStatus is processed; any other
                // callback, or a missing one, skips to the final return.
                if(callBackRequest != null && callBackRequest.CallBackType == (int)MOMOPayConstants.MOMOPayCallBackType.Gurantee && callBackRequest.CallBackStatus == (int)MOMOPayConstants.MOMOPayCallBackStatus.SuccessStatus)
                {
                    var merchant = MerchantDBHelper.GetMerchant((long)callBackRequest.MerchantRefId.GetValueOrDefault());
                    var terminal = TerminalDBHelper.GetTerminal((int)callBackRequest.TerminalNodeId.GetValueOrDefault());
                    var txn = TransactionDBHelper.GetTransaction(requestParameter.TransactionId);
                    // The status query goes through the host chosen by requestParameter.HostId,
                    // not by the merchant or terminal.
                    var host = MWServer.Instance.HostsFactory.GetHost(requestParameter.HostId);
                    if (host != null)
                    {
                        // The callback id is the reference for the GetR2PStatus query, and the API
                        // credentials come from the request.
                        SOLRANEX.HostsCommunicatorEngine.MOMOPayConfigurations hostConfigurations = new SOLRANEX.HostsCommunicatorEngine.MOMOPayConfigurations() {TransactionType = MOMOPayConstants.MOMOPayTransactionType.GetR2PStatus, RequestReferenceId = requestParameter.Id.ToString(),  MomoPayApiUser = requestParameter.MomoPayApiUser, MomoPayApiPassword = requestParameter.MomoPayApiPassword };
                        // Only the transaction type, reference id and API user go into
                        // ExternalRequest, so the password stays out of the log.
                        ExternalRequest = JsonConvert.SerializeObject(new { hostConfigurations.TransactionType, hostConfigurations.RequestReferenceId, hostConfigurations.MomoPayApiUser });
                        // A null message plus configurations is passed; the configurations alone
                        // describe the status query.
                        var response = host.SendMessage(null, hostConfigurations);
                        ExternalResponse = JsonConvert.SerializeObject(response);
                        MOMOPayExternalRes extRes = null;
                        GetR2PStatusRes getR2PStatusRes = null;
                        if (response != null)
                        {
                            // An explicit cast throws InvalidCastException if the host returns
                            // another type, and the outer catch records it.
                            extRes = (MOMOPayExternalRes)response;
                            if (extRes != null && !string.IsNullOrWhiteSpace(extRes.ResponseStr))
                            {
                                // The response body is parsed only when it is non-blank; otherwise
                                // getR2PStatusRes stays null and counts as unsuccessful below.
                                getR2PStatusRes = JsonConvert.DeserializeObject<GetR2PStatusRes>(extRes.ResponseStr);
                            }
                        }
                        // One refund detail row is built for every outcome; each branch below sets
                        // its Status before saving it.
                        MomoPayRefundTxnDetails refundTransaction = new MomoPayRefundTxnDetails() { DateTime = DateTime.Now, MasterTransactionId = callBackRequest.MasterTransactionId, MerchantRefId = (long)callBackRequest.MerchantRefId.GetValueOrDefault(), TerminalNodeId = callBackRequest.TerminalNodeId.GetValueOrDefault(), Stage = (int)MOMOPayConstants.MOMOPayCallBackType.MerchantToOVAPayment, TransactionAmount = callBackRequest.TransactionAmount, TransactionId = callBackRequest.TransactionId,Reason = "Check R2P From Merchant To OVA" };
                        // Any missing piece, a non-200 HTTP code or a status other than the exact,
                        // case-sensitive string "SUCCESSFUL" takes the not-confirmed path.
                        if (response == null || extRes == null || extRes.ResponseStr == null || extRes.ResponseCode != HttpStatusCode.OK || getR2PStatusRes == null || getR2PStatusRes.status != "SUCCESSFUL" )
                        {
                            // Holds still waiting to be refunded add to the debt the merchant must
                            // cover.
                            var holdsToRefund =  MomoPayHoldRefundRequestDbHelper.GetByMerchantRefIdAndStatus((long)callBackRequest.MerchantRefId.GetValueOrDefault(), RefundRequestStatus.ToRefund);
                            // The debt is computed as the request debt plus the pending hold
                            // refunds. For example, a request debt of 300 with holds of 120 and 80
                            // gives 500.
                            var merchantDebt = requestParameter.MerchantDebt + holdsToRefund.Sum(x => x.RefundTransactionAmount);
                            // The balance is the sum of NetAmount over the merchant's initial
                            // transfers that are not yet settled. It stays 0 when there are none.
                            var settlements = MomoPayTransferAfterDeliveryStatusDbHelper.GetMerchantInitialNotSettleTransactions((long)callBackRequest.MerchantRefId.GetValueOrDefault());
                            long merchantBalance = 0;
                            if(settlements?.Any() == true)
                            {
                                merchantBalance = settlements.Sum(x => x.NetAmount);
                            }
                            // When the balance can cover the debt, the collection is treated as
                            // failed. For example, a balance of 700 against a debt of 500 takes
                            // this branch.
                            if (merchantBalance > merchantDebt)
                            {
                                // ResendStatusRequest with IsProcessing false leaves the callback
                                // open to be picked up again.
                                callBackRequest.CallBackStatus = (int)MOMOPayConstants.MOMOPayCallBackStatus.ResendStatusRequest;
                                callBackRequest.IsProcessing = false;
                                MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(callBackRequest);
                                refundTransaction.Status = (int)MOMOPayConstants.MOMOPayRefundTxnStatus.Fail;
                                // The pending hold refunds are marked Failed, so the next run does
                                // not count them in the debt again.
                                foreach (var holdToRefund in holdsToRefund)
                                {
                                    holdToRefund.Status = RefundRequestStatus.Failed;
                                    MomoPayHoldRefundRequestDbHelper.SaveMomoPayHoldRefundRequest(holdToRefund);
                                }

                                // Clearing the hold fields releases these settlements before they
                                // are passed to the settlement service.
                                foreach (var sett in settlements)
                                {
                                    sett.HoldRequestRefId = null;
                                    sett.HoldReason = null;
                                    MomoPayTransferAfterDeliveryStatusDbHelper.SaveMomoPayTransfetAfterDeliveryStatus(sett);
                                }
                                // The balance and debt are settled directly against the OVA, using
                                // the settlements loaded above.
                                SettleMerchantWithOVAService svc = new SettleMerchantWithOVAService();
                                SettleMerchantWithOVAReq settleReq = new SettleMerchantWithOVAReq() { MerchantBalance = merchantBalance, MerchantDebt = merchantDebt, MasterTransactionId = callBackRequest.MasterTransactionId, MerchantRefId = merchant.MerchantRefId, TerminalNodeId = terminal.NodeId, TransactionId = callBackRequest.TransactionId.GetValueOrDefault() , BankId = merchant.BankId.GetValueOrDefault() ,MerchantTransferNonSettleRequests = settlements };
                                svc.ExecuteOperation(settleReq);
                            }
                            else if (merchantDebt - merchantBalance == callBackRequest.TransactionAmount)
                            {
                                // This branch is taken when the unpaid gap equals exactly this
                                // callback's amount. For example, a debt of 500 and balance of 200
                                // match a TransactionAmount of 300. The callback keeps
                                // SuccessStatus and is queued to rerun with the refund-merchant
                                // process message.
                                callBackRequest.CallBackStatus = (int)MOMOPayConstants.MOMOPayCallBackStatus.SuccessStatus;
                                callBackRequest.IsProcessing = false;
                                MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(callBackRequest);
                                MoMoPayCallBackManager.ToReRunAgain(requestParameter.Id, (int)MOMOPayConstants.MOMOPayProcessCheckConstants.MoMoPayRefundMerchantProcessMessage);

                                refundTransaction.Status = (int)MOMOPayConstants.MOMOPayRefundTxnStatus.Pending;
                            }
                            else
                            {

                                // In every other case, the callback is set to resend. Settlement
                                // then runs with the callback's own MerchantDebt added to the
                                // computed debt.
                                callBackRequest.CallBackStatus = (int)MOMOPayConstants.MOMOPayCallBackStatus.ResendStatusRequest;
                                callBackRequest.IsProcessing = false;
                                MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(callBackRequest);
                                SettleMerchantWithOVAService svc = new SettleMerchantWithOVAService();
                                SettleMerchantWithOVAReq settleReq = new SettleMerchantWithOVAReq() { MerchantBalance = merchantBalance, MerchantDebt = merchantDebt + callBackRequest.MerchantDebt.GetValueOrDefault(), MasterTransactionId = callBackRequest.MasterTransactionId, MerchantRefId = merchant.MerchantRefId, TerminalNodeId = terminal.NodeId, TransactionId = callBackRequest.TransactionId.GetValueOrDefault() , BankId = merchant.BankId.GetValueOrDefault(), MerchantTransferNonSettleRequests = settlements };
                                svc.ExecuteOperation(settleReq);
                                // RemainingMerchantToOVA marks that part of the amount is still
                                // owed from merchant to OVA.
                                refundTransaction.Status = (int)MOMOPayConstants.MOMOPayRefundTxnStatus.RemainingMerchantToOVA;
                            }                        
                            // The refund row is saved once, after whichever of the three branches
                            // ran, and before the response is marked successful.
                            MomoPayRefundTxnDetailsDbHelper.SaveMomoPayRefundTxnDetails(refundTransaction);
                            serviceRes.Success = SuccessEnum.Success;
                            InternalResponse = JsonConvert.SerializeObject(serviceRes);
                            SaveCommunicationLogsAndExceptionLogs(commnicationLogProp, out currCommunicationLogId);
                        }
                        else
                        {
                            // The confirmed path is recorded as a successful refund stage before
                            // any settlement work starts.
                            refundTransaction.Status = (int)MOMOPayConstants.MOMOPayRefundTxnStatus.Success;
                            MomoPayRefundTxnDetailsDbHelper.SaveMomoPayRefundTxnDetails(refundTransaction);
                            // The adapter maps the raw host response into an
                            // ExecuteTransactionRes.
                            var adapter = MessagesAdapter.CreateAdapter(host.MessageType, host.MessageFormat);
                            ExecuteTransactionRes res = new ExecuteTransactionRes();
                            adapter.ConvertFromExternalResponse(response, res);
                            // The raw response body is kept on the callback. The callback is then
                            // dropped from the in-memory pending set, so it is not polled again
                            // from there.
                            callBackRequest.CallBackStatus = (int)MOMOPayConstants.MOMOPayCallBackStatus.ResendStatusRequest;
                            callBackRequest.IsProcessing = false;
                            callBackRequest.ResponseStr = extRes?.ResponseStr;
                            MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(callBackRequest);
                            MoMoPayCallBackManager.PendingRequests.TryRemove(requestParameter.Id,out _);
                            InternalResponse = JsonConvert.SerializeObject(serviceRes);
                            // The bulk transaction is stored first, because its ID is written onto
                            // every transfer request and on the request's own transaction row.
                            var bulkTransaction = MomoPayShared.StoreTransaction(merchant, terminal, (long)callBackRequest.TransactionAmount, txn.CurrencyId.GetValueOrDefault(), txn.URN , host);
                            MomoPayShared.StoreAMSTransaction(merchant, terminal, bulkTransaction, (long)callBackRequest.TransactionAmount, bulkTransaction.Amount.GetValueOrDefault());
                            // Hangfire evaluates and serializes getR2PStatusRes and
                            // bulkTransaction at enqueue time, so the job runs on these values as
                            // they are now.
                            BackgroundJob.Enqueue(() => MomoPayShared.SettleBulkTransaction(getR2PStatusRes, bulkTransaction));
                            // Only the merchant's transfer requests held under this callback id
                            // are settled here.
                            var merchantTransferWithDelivery = MomoPayTransferAfterDeliveryStatusDbHelper.solranex_GetTransferRequests(long.Parse(callBackRequest.MerchantRefId.ToString()), null, requestParameter.Id);
                            foreach (var merchantReq in merchantTransferWithDelivery)
                            {
                                var amsTransact = AMSTransactionsDBHelper.GetAMSTransactionByTxnId(merchantReq.TransactionId);
                                // Each AMS entry is marked settled, and then offset by a new entry
                                // with negated Amount and NetAmount. For example, 1000/950 is
                                // offset by -1000/-950, so the pair nets to zero.
                                amsTransact.IsSettled = true;
                                AMSTransactionsDBHelper.SaveAMSTransaction(amsTransact);
                                // The reversal is flagged as a settled withdrawal and carries the
                                // provider's financialTransactionId as its external reference.
                                AMSTransactions reverseAMSTransactions = new AMSTransactions
                                {
                                    TxnId = amsTransact.TxnId,
                                    TransactionTypeId = 999,
                                    Amount = amsTransact.Amount * (-1),
                                    CRDRType = 0M,
                                    MDRCalcValue = 0,
                                    ConvFees = 0,
                                    Tips = 0,
                                    AcqFees = 0,
                                    NetAmount = amsTransact.NetAmount * -1,
                                    CreateDateTime = DateTime.Now,
                                    UpdateDateTime = DateTime.Now,
                                    ConsumerAmount = 0M,
                                    MerchantRefID = amsTransact?.MerchantRefID,
                                    IsSettled = true,
                                    IsWithdrawal = true,
                                    IsSuspect = false,
                                    ExternalReferenceId = getR2PStatusRes?.financialTransactionId
                                };
                                AMSTransactionsDBHelper.SaveAMSTransaction(reverseAMSTransactions);
                                // The transfer request is marked settled against the bulk
                                // transaction, with the delivery-refund hold reason.
                                merchantReq.HoldReason = (int)MOMOPayConstants.MOMOPayRefundHoldReason.DeliveryReasonToRefund;
                                merchantReq.IsSettled = true;
                                merchantReq.SettlementTransactionId = bulkTransaction.ID;
                                MomoPayTransferAfterDeliveryStatusDbHelper.SaveMomoPayTransfetAfterDeliveryStatus(merchantReq);
                                // The delivery hold that matches the transaction and merchant is
                                // marked settled before its amounts are transferred.
                                var merchantDeliveryHolds = MomoPaySettelmentAfterDeliveryDbHelper.GetByTxnIdAndMerchantRefId(merchantReq.TransactionId, merchantReq.MerchantRefId);
                                merchantDeliveryHolds.IsSettled = true;
                                MomoPaySettelmentAfterDeliveryDbHelper.SaveMomoPaySettelmentAfterDelivery(merchantDeliveryHolds);
                                try
                                {
                                    // Amounts already refunded are subtracted before transfer. For
                                    // example, a delivery amount of 200 with 50 refunded queues a
                                    // transfer of 150.
                                    var deliveryAmount = merchantDeliveryHolds.DeliveryAmount - merchantReq.RefundDeliveryAmount;
                                    BackgroundJob.Enqueue(() => MomoPayShared.TransferDeliveryAmount(merchantDeliveryHolds,host.HostID, deliveryAmount));
                                    var logisticAmount = merchantDeliveryHolds.LogisticFeesAmount.GetValueOrDefault() - merchantReq.RefundedLogisticFees;
                                    BackgroundJob.Enqueue(() => MomoPayShared.TransferLogisticFees(merchantDeliveryHolds, host.HostID, logisticAmount));
                                    // The commission transfer is queued only if the bank's
                                    // commission merchant account allows commission transfers.
                                    var commissionAccountId = MerchantDBHelper.GetBankCommissionMerchant(host.BankId.GetValueOrDefault()).MomoPayAccountId;
                                    if (MomoPayAccountDbHelper.GetMomoPayAccount(commissionAccountId.GetValueOrDefault()).AllowTransferCommissionAmount)
                                    {
                                        BackgroundJob.Enqueue(() => MomoPayShared.TransferCommissionAmount(merchantDeliveryHolds, host.HostID));
                                    }
                                    // The row for requestParameter.TransactionId is linked to the
                                    // bulk transaction and this callback id. It is rewritten on
                                    // each pass of the loop.
                                    var txnInt = MomoPayTransferAfterDeliveryStatusDbHelper.GetByTxnId(requestParameter.TransactionId);
                                    txnInt.SettlementTransactionId = bulkTransaction.ID;
                                    txnInt.HoldRequestRefId = requestParameter.Id;
                                    MomoPayTransferAfterDeliveryStatusDbHelper.SaveMomoPayTransfetAfterDeliveryStatus(txnInt);
                                    InternalResponse = JsonConvert.SerializeObject(serviceRes);
                                }
                                catch(Exception ex)
                                {
                                    // The log is built from the request through
                                    // FillCommunicationLogObj. Rethrowing passes control to the
                                    // outer catch, which saves a log again.
                                    ListExceptionDetails.Add(new ExceptionDetails(ex));
                                    InternalResponse = JsonConvert.SerializeObject(serviceRes);
                                    CommunicationLog commnicationLogProps = FillCommunicationLogObj(requestParameter);
                                    SaveCommunicationLogsAndExceptionLogs(commnicationLogProps, out currCommunicationLogId);
                                    throw;
                                }
                                InternalResponse = JsonConvert.SerializeObject(serviceRes);
                            }
                            // Open guarantees for the merchant are those of guarantee or
                            // suspect-guarantee type in SuccessStatus or
                            // RemainingMerchantTransferAfterDelivery. This callback was saved with
                            // ResendStatusRequest above, so it does not match by status.
                            var merchantSuspectGurantee = MomoPayCallBackRequestDBHelper.GetCallBackRequestByMerchantRefId(merchant.MerchantRefId).Where(x => x.CallBackType == (int)MOMOPayConstants.MOMOPayCallBackType.SuspectGurantee || x.CallBackType ==  (int)MOMOPayConstants.MOMOPayCallBackType.Gurantee).Where(x => x.CallBackStatus == (int)MOMOPayConstants.MOMOPayCallBackStatus.SuccessStatus || x.CallBackStatus == (int)MOMOPayConstants.MOMOPayCallBackStatus.RemainingMerchantTransferAfterDelivery);
                            // The merchant balance is checked only when no such guarantee remains
                            // open.
                            if (merchantSuspectGurantee?.Any() != true)
                            {
                                MomoPayShared.CheckMerchantBalance(merchant.MerchantRefId, terminal.NodeId, txn.ID, merchant.BankId);
                            }
                            InternalResponse = JsonConvert.SerializeObject(serviceRes);
                            // The log reuses the object built at entry, so it keeps that request
                            // time.
                            CommunicationLog commnicationLogProp2 = commnicationLogProp;
                            SaveCommunicationLogsAndExceptionLogs(commnicationLogProp2, out currCommunicationLogId);
                        }
                    }
                    // This return is reached after either branch and also when the host is null.
                    return serviceRes;
                }
            }
            catch (Exception ex)
            {
                // Every exception from the try block is recorded and logged with the entry log
                // object, then rethrown to the caller.
                ListExceptionDetails.Add(new ExceptionDetails(ex));
                CommunicationLog commnicationLogProps = commnicationLogProp;
                SaveCommunicationLogsAndExceptionLogs(commnicationLogProps, out currCommunicationLogId);
                throw;
            }
            // Reached only when the callback is missing or is not a successful guarantee.
            return serviceRes;
        }
    }
}
