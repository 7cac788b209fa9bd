/*
 * Asks the MoMo payment host for the outcome of a commission-amount transfer and, on success,
 * settles the related records. A stored callback record, found by the request's ReferenceId,
 * controls the work: only a NEW record of the commission callback type whose host is known goes on
 * to the host call. The reply leads to one of three outcomes. A final failure marks the record
 * ERROR and drops it from the pending set. A reply that is not yet final resets it to NEW and
 * schedules a rerun. Success marks the settlement, transfer-status and ledger rows settled,
 * settles the master transaction once nothing else is open, and marks the record PROCESSED. Every
 * path writes a communication log before it returns or rethrows.
 */
using Common.Constants;
using Common.Message.IntegrationMessages;
using Common.Message.IntegrationMessages.MOMOPay;
using Common.Message.MoMoPayManagement;
using Common.DbPropertyLayer;
using Common.Message.MoMoPayManagement.MoMoPayMWMessages;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using System;
using System.Linq;
using System.Net;

namespace Framework.Core
{
    /// <summary>
    /// Operation whose request and response types are held to the commission-status message types;
    /// it always returns a fresh default response and reports its outcome through stored state and
    /// logs.
    /// </summary>
    public class ChkTransferCommissionAmtStatus<T, R> : SOLRANEXOperationBase<T, R>
      where T : MomoPayCheckTransferCommissionAmountStatusReq, new()
      where R : MomoPayCheckTransferCommissionAmountStatusRes, new()
    {
        /// <summary>
        /// Receives the id from each SaveCommunicationLogsAndExceptionLogs call; each later call
        /// overwrites it.
        /// </summary>
        private long currCommunicationLogId;

        public override R ExecuteOperation(T requestParameter)
        {
            R internalRes = new R();

            try
            {
                // Serialized before any lookup, so even ineligible or failing requests carry their
                // input in the log.
                InternalRequest = Newtonsoft.Json.JsonConvert.SerializeObject(requestParameter);

                var momoPayCallBackRequest = MomoPayCallBackRequestDBHelper.GetMomoPayCallBackRequest(requestParameter.ReferenceId);
                // Only records still NEW and of the commission type proceed, so PROCESSED or ERROR
                // records are not settled twice; any other record, or none, skips straight to
                // logging and the default response.
                if (momoPayCallBackRequest != null && momoPayCallBackRequest.CallBackType == (short)MOMOPayConstants.CallBackType.CHECKTRANSFERCOMMISSIONAMOUNTSTATUS && momoPayCallBackRequest.CallBackStatus == MomoPayCallBackRequestDBHelper.CallBackStatus.NEW)
                {
                    // The record's HostRefId picks the host. If no host matches, nothing is sent
                    // or changed, and the call still logs and returns.
                    var host = MWServer.Instance.HostsFactory.HostsList.FirstOrDefault(
                        x => x.HostRefId == momoPayCallBackRequest.HostRefId);
                    if (host != null)
                    {
                        // The format and type ids are copied from the matched host before sending,
                        // so the log reflects the host actually used.
                        MessageFormatId = (int)host.MessageFormat;
                        MessageTypeId = (int)host.MessageType;

                        var MOMOPayConfigurations = new MOMOPayConfigurations()
                        {
                            TransactionType = MOMOPayConstants.MOMOPayTransactionType.MERCHANT_TRANSFER,                            
                            RequestReferenceId = requestParameter.ReferenceId.ToString()
                        };

                        ExternalRequest = Newtonsoft.Json.JsonConvert.SerializeObject(MOMOPayConfigurations);
                        // The host is asked for the transfer's status by reference id; there is no
                        // sender argument.
                        var res = host.SendMessage(null, MOMOPayConfigurations);

                        MOMOPayExternalRes MOMOPayExternalRes = null;
                        GetTransferStatusRes subMerchantTransferStatus = null;
                        if (res != null)
                        {
                            // The cast throws if the host returns another type, which sends
                            // control to the catch block.
                            MOMOPayExternalRes = (MOMOPayExternalRes)res;
                            if (MOMOPayExternalRes != null)
                                if (!string.IsNullOrWhiteSpace(MOMOPayExternalRes.ResponseStr))
                                    subMerchantTransferStatus = Newtonsoft.Json.JsonConvert.DeserializeObject<GetTransferStatusRes>(MOMOPayExternalRes.ResponseStr);
                        }
                        // Logs the parsed status object, not the raw body; a null status
                        // serializes as "null".
                        ExternalResponse = Newtonsoft.Json.JsonConvert.SerializeObject(subMerchantTransferStatus);

                        // Anything short of HTTP 200 with status "SUCCESSFUL" counts as not
                        // settled. That covers no reply, no body, an unparsable or empty body, or
                        // another status.
                        if (res == null || MOMOPayExternalRes == null || MOMOPayExternalRes.ResponseStr == null
                                 || MOMOPayExternalRes.ResponseCode !=  HttpStatusCode.OK || subMerchantTransferStatus == null || subMerchantTransferStatus.status != "SUCCESSFUL")
                        
                        {
                            // Clearing IsProcessing and storing the raw body happen on both
                            // failure outcomes below.
                            momoPayCallBackRequest.IsProcessing = false;
                            momoPayCallBackRequest.ResponseStr = MOMOPayExternalRes?.ResponseStr;

                            // Final failures are HTTP 500, 400 or 404, or HTTP 200 with status
                            // "FAILED". For example, a 404 ends here as ERROR, while a 200 with
                            // status "PENDING" or a timeout with no reply goes to the rerun
                            // branch.
                            if(MOMOPayExternalRes !=null && (MOMOPayExternalRes.ResponseCode == HttpStatusCode.InternalServerError || 
                                MOMOPayExternalRes.ResponseCode == HttpStatusCode.BadRequest || 
                                MOMOPayExternalRes.ResponseCode == HttpStatusCode.NotFound ||
                                (MOMOPayExternalRes.ResponseCode == HttpStatusCode.OK && subMerchantTransferStatus?.status == "FAILED")))
                            {
                                momoPayCallBackRequest.CallBackStatus = MomoPayCallBackRequestDBHelper.CallBackStatus.ERROR; 
                                MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(momoPayCallBackRequest);

                                // Removed from the in-memory pending set so it is no longer
                                // tracked; the ERROR status stops the eligibility check above from
                                // accepting it again.
                                MoMoPayCallBackManager.PendingRequests.TryRemove(requestParameter.ReferenceId, out _);
                            }
                            else
                            {
                                // Resetting to NEW keeps the record eligible for the next run that
                                // ToReRunAgain schedules under the same reference id and callback
                                // type.
                                momoPayCallBackRequest.CallBackStatus = MomoPayCallBackRequestDBHelper.CallBackStatus.NEW;
                                MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(momoPayCallBackRequest);

                                MoMoPayCallBackManager.ToReRunAgain(requestParameter.ReferenceId, (short)MOMOPayConstants.CallBackType.CHECKTRANSFERCOMMISSIONAMOUNTSTATUS);
                            }

                            InternalResponse = Newtonsoft.Json.JsonConvert.SerializeObject(internalRes);

                            SaveCommunicationLogsAndExceptionLogs(FillCommunicationLogObj(requestParameter), out currCommunicationLogId);

                            return internalRes;
                        }

                        // Success path: the settlement row is found by the request's transaction
                        // id and merchant ref id and marked settled first. The "all settled" check
                        // further down then sees this row as settled.
                        var momoPaySettelmentAfterDelivery = MomoPaySettelmentAfterDeliveryDbHelper.GetByTxnIdAndMerchantRefId(requestParameter.TransactionId, requestParameter.MerchantRefId);
                        momoPaySettelmentAfterDelivery.IsSettled = true;
                        MomoPaySettelmentAfterDeliveryDbHelper.SaveMomoPaySettelmentAfterDelivery(momoPaySettelmentAfterDelivery);

                        // This passes the settlement row's Id in the second argument position; the
                        // delivery check passes it in the first.
                        var subMerchant = MomoPaySettelmentAfterDeliveryDbHelper.GetSubMerchantDataByDeliveryOriginalId(null, momoPaySettelmentAfterDelivery.Id, null);

                        if (subMerchant != null)
                        {
                            // The linked transfer-status row is marked settled only while the
                            // sub-merchant row itself is still unsettled.
                            if (subMerchant.IsSettled == false)
                            {
                                var validateMomoPayTransferAfterDeliveryStatus = MomoPayTransferAfterDeliveryStatusDbHelper.GetByTxnId(subMerchant.TransactionId);
                                if (validateMomoPayTransferAfterDeliveryStatus != null)
                                {
                                    validateMomoPayTransferAfterDeliveryStatus.IsSettled = true;
                                    MomoPayTransferAfterDeliveryStatusDbHelper.SaveMomoPayTransfetAfterDeliveryStatus(validateMomoPayTransferAfterDeliveryStatus);
                                }
                            }
                        }

                        // A null TransactionId looks up transaction 0.
                        var amsMomoPayPayment = AMSTransactionsDBHelper.GetAMSTransactionByTxnId(momoPaySettelmentAfterDelivery.TransactionId ?? 0);
                        // This lookup's result is not read by the code that follows.
                        var amsMomoPayQR = AMSTransactionsDBHelper.GetAMSTransactionByTxnId(subMerchant?.TransactionId ?? 0);

                        // An already settled payment gets no second withdrawal row, so a repeated
                        // success adds only one ledger entry per transaction.
                        if (amsMomoPayPayment.IsSettled)
                        {
                            // already settled; continue to finalize the callback request
                        }
                        else
                        {
                            amsMomoPayPayment.IsSettled = true;
                            AMSTransactionsDBHelper.SaveAMSTransaction(amsMomoPayPayment);

                            // The withdrawal mirrors the payment with Amount and NetAmount
                            // negated, for example 250 and 245 become -250 and -245. It keeps the
                            // provider's financialTransactionId as the external reference.
                            AMSTransactionsDBHelper.SaveAMSTransaction(new AMSTransactions()
                            {
                                TxnId = amsMomoPayPayment.TxnId,
                                TransactionTypeId = (int)AMSTransactionType.Withdrawal,
                                Amount = amsMomoPayPayment.Amount * -1,
                                CRDRType = 0,
                                MDRCalcValue = 0,
                                ConvFees = 0,
                                Tips = 0,
                                AcqFees = 0,
                                NetAmount = amsMomoPayPayment.NetAmount * -1,
                                CreateDateTime = DateTime.Now,
                                UpdateDateTime = DateTime.Now,
                                ConsumerAmount = 0,
                                MerchantRefID = amsMomoPayPayment.MerchantRefID,
                                IsSettled = true,
                                IsWithdrawal = true,
                                IsSuspect = false,
                                ExternalReferenceId = subMerchantTransferStatus?.financialTransactionId
                            });

                        }

                        // Refund rows are ignored. The master can settle only when every remaining
                        // row under the same master transaction is settled, and an empty set
                        // counts as all settled.
                        var anyUnSettledMomoPaySettelmentAfterDelivery =
                            MomoPaySettelmentAfterDeliveryDbHelper.GetAllMasterTransactionSubMerchantsData(momoPaySettelmentAfterDelivery.MasterTransactionId).Where(x => x.IsRefund == false)
                            .Any(x => x.IsSettled == false);

                        var amsMomoPayPaymentMasterData = AMSTransactionsDBHelper.GetAMSTransactionByTxnId(momoPaySettelmentAfterDelivery.MasterTransactionId);
                        // The master's IsSettled flag keeps its withdrawal from being written
                        // twice when several rows under the master finish. For example, with three
                        // rows, only the call that settles the last open one writes it.
                        if (!anyUnSettledMomoPaySettelmentAfterDelivery && !amsMomoPayPaymentMasterData.IsSettled)
                        {
                            amsMomoPayPaymentMasterData.IsSettled = true;
                            amsMomoPayPaymentMasterData.UpdateDateTime = DateTime.Now;
                            AMSTransactionsDBHelper.SaveAMSTransaction(amsMomoPayPaymentMasterData);

                            // The master withdrawal negates the master's own Amount and NetAmount
                            // and has no external reference id.
                            AMSTransactionsDBHelper.SaveAMSTransaction(
                                    new AMSTransactions()
                                    {
                                        TxnId = momoPaySettelmentAfterDelivery.MasterTransactionId,
                                        TransactionTypeId = (int)AMSTransactionType.Withdrawal,
                                        Amount = amsMomoPayPaymentMasterData.Amount * -1,
                                        CRDRType = 0,
                                        MDRCalcValue = 0,
                                        ConvFees = 0,
                                        Tips = 0,
                                        AcqFees = 0,
                                        NetAmount = amsMomoPayPaymentMasterData.NetAmount * -1,
                                        CreateDateTime = DateTime.Now,
                                        UpdateDateTime = DateTime.Now,
                                        ConsumerAmount = 0,
                                        MerchantRefID = amsMomoPayPaymentMasterData.MerchantRefID,
                                        IsSettled = true,
                                        IsWithdrawal = true,
                                        IsSuspect = false
                                    });
                        }

                        // Only the success path reaches here. It records PROCESSED, the raw body
                        // and the transaction id, then removes the reference from the pending set.
                        momoPayCallBackRequest.CallBackStatus = MomoPayCallBackRequestDBHelper.CallBackStatus.PROCESSED;
                        momoPayCallBackRequest.ResponseStr = MOMOPayExternalRes.ResponseStr;
                        momoPayCallBackRequest.TransactionId = requestParameter.TransactionId;
                        momoPayCallBackRequest.IsProcessing = false;                        
                        MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(momoPayCallBackRequest);

                        MoMoPayCallBackManager.PendingRequests.TryRemove(requestParameter.ReferenceId, out _);    
                    }
                }
                // Shared exit for the success path and for ineligible records or unknown hosts.
                InternalResponse = Newtonsoft.Json.JsonConvert.SerializeObject(internalRes);

                SaveCommunicationLogsAndExceptionLogs(FillCommunicationLogObj(requestParameter), out currCommunicationLogId);

                return internalRes;
            }
            catch (Exception e)
            {
                // Saves made before the exception are not undone here. For example, a settlement
                // row already marked settled stays that way, and the record keeps whatever status
                // was last saved.
                InternalResponse = Newtonsoft.Json.JsonConvert.SerializeObject(internalRes);

                ListExceptionDetails.Add(new ExceptionDetails(e));
                SaveCommunicationLogsAndExceptionLogs(FillCommunicationLogObj(requestParameter), out currCommunicationLogId);

                // Rethrown after logging so the caller still sees the failure.
                throw;
            }
        }

    }
}
