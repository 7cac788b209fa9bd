/*
 * Checks with the MoMo Pay host whether a commission-withdrawal transfer in auto-settlement has
 * gone through, and settles it if so. It loads the stored callback request by the request's
 * reference id and acts only when that callback is of the auto-settlement status-check type and
 * still marked to be processed. It then asks the host named on the callback for the transfer
 * status. A successful transfer marks the due auto-settlement row and the AMS transaction settled,
 * writes a negated withdraw-commission AMS entry, completes the callback and drops it from the
 * pending requests. A definite failure marks the callback failed, and any other outcome queues it
 * to run again; communication logs are saved on both the normal and the exception path.
 */
using System;
using System.Linq;
using System.Net;
using Common.DbPropertyLayer;
using Common.Message.IntegrationMessages;
using Common.Message.IntegrationMessages.MOMOPay;
using Common.Message.MoMoPayManagement;
using Framework.Core;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;

namespace Framework.core
{
    /// <summary>
    /// Non-generic entry point that fixes the operation to the auto-settlement commission status
    /// request and response types.
    /// </summary>
    public class CheckTransferAutoSettleCommission : CheckTransferAutoSettleCommission<CheckTransferAutoSettlementCommissionStatusReq, CheckTransferAutoSettlementCommissionStatusRes>
    {

    }

    public class CheckTransferAutoSettleCommission<T, R> : SOLRANEXOperationBase<T, R>
        where T : CheckTransferAutoSettlementCommissionStatusReq, new()
        where R : CheckTransferAutoSettlementCommissionStatusRes, new()
    {
        /// <summary>
        /// Receives the id produced when the communication log is saved; it is only written, never
        /// read, in this class.
        /// </summary>
        private long currCommunicationLogId = 0;

        public override R ExecuteOperation(T requestParameter)
        {
            R responseParameter = new R();
            try
            {
                // Serialized first so the saved log still carries the request if a later step
                // throws.
                InternalRequest = JsonConvert.SerializeObject(requestParameter);
                var callBackRequest = MomoPayCallBackRequestDBHelper.GetMomoPayCallBackRequest(requestParameter.ReferenceId);
                // When no callback is found, or its type or status does not match, nothing is sent
                // or changed and the method only logs and returns the empty response.
                if (callBackRequest != null 
                    && (MOMOPayCallBackType.CheckTransferStatusAutoSettlement == callBackRequest.CallBackType) 
                    && (CallBackStatus.ToBeProcessed == callBackRequest.CallBackStatus))
                {
                    // The host is picked by the HostRefId stored on the callback; if no host
                    // matches, the call is skipped and only the log is written.
                    var host = MWServer.Instance.HostsFactory.HostsList.FirstOrDefault(x => x.HostRefId == callBackRequest.HostRefId);
                    if (host != null)
                    {
                        MessageFormatId = (int)host.MessageFormat;
                        MessageTypeId = (int)host.MessageType;

                        var momoPayConfigurations = new MOMOPayConfigurations()
                        {
                            TransactionType = Common.Constants.MOMOPayConstants.MOMOPayTransactionType.GetTransferStatus
                        };
                        momoPayConfigurations.RequestReferenceId = requestParameter.ReferenceId.ToString();
                        ExternalRequest = JsonConvert.SerializeObject(momoPayConfigurations);
                        
                        // The reply is cast to MOMOPayExternalRes; a reply of any other type
                        // throws here and ends in the catch block below.
                        var extResponse = host.SendMessage(null, momoPayConfigurations);
                        MOMOPayExternalRes momoPayResponse = null;
                        GetTransferStatusRes getTransferStatusRes = null;
                        if (extResponse != null)
                        {
                            momoPayResponse = (MOMOPayExternalRes)extResponse;
                            // The body is parsed only when it is not blank, so
                            // getTransferStatusRes stays null for an empty reply.
                            if (momoPayResponse != null && !string.IsNullOrWhiteSpace(momoPayResponse.ResponseStr))
                                getTransferStatusRes = JsonConvert.DeserializeObject<GetTransferStatusRes>(momoPayResponse.ResponseStr);
                        }
                        ExternalResponse = JsonConvert.SerializeObject(getTransferStatusRes);


                        // Success needs every condition at once: a reply, a body, HTTP 200 and a
                        // parsed status of SUCCESSFUL.
                        if (!(extResponse != null && momoPayResponse != null && momoPayResponse.ResponseStr != null &&
                            momoPayResponse.ResponseCode == HttpStatusCode.OK && getTransferStatusRes != null && getTransferStatusRes.status == "SUCCESSFUL"))
                        {
                               
                            callBackRequest.ResponseStr = momoPayResponse?.ResponseStr;
                            callBackRequest.IsProcessing = false;
                            // Only HTTP 500, 400, 404, or HTTP 200 with status FAILED count as
                            // final failure; for example a 200 reply with any other status, or no
                            // reply at all, falls to the else branch and is retried.
                            if (momoPayResponse != null
                                && ((momoPayResponse.ResponseCode == HttpStatusCode.InternalServerError)
                                        || (momoPayResponse.ResponseCode == HttpStatusCode.BadRequest)
                                        || (momoPayResponse.ResponseCode == HttpStatusCode.NotFound)
                                        || (momoPayResponse.ResponseCode == HttpStatusCode.OK && getTransferStatusRes != null && getTransferStatusRes.status == "FAILED")))
                            {
                                callBackRequest.CallBackStatus = CallBackStatus.Failed;
                                MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(callBackRequest);
                                // A failed callback is removed from the in-memory pending requests
                                // so it is not picked up again.
                                MoMoPayCallBackManager.PendingRequests.TryRemove(requestParameter.ReferenceId, out PendingRequest pendingRequest);
                            }
                            else
                            {
                                // The callback is saved back as still to be processed with
                                // IsProcessing cleared, then the reference is handed back to the
                                // callback manager to run again.
                                callBackRequest.CallBackStatus = CallBackStatus.ToBeProcessed;
                                MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(callBackRequest);
                                MoMoPayCallBackManager.ToReRunAgain(requestParameter.ReferenceId, 10);
                            }
                        }
                        else
                        {
                            // Takes the first auto-settlement row due as of now for this
                            // transaction id and marks it settled.
                            MomoPayAutoSettelmentTransactions momoPayAutoSettelmetTrans = MomoPayAutoSettelmentTransactionsDbHelper.GetDueDateTransactions(DateTime.Now, requestParameter.TransactionId).FirstOrDefault();
                            momoPayAutoSettelmetTrans.IsSettled = true;
                            MomoPayAutoSettelmentTransactionsDbHelper.SaveAutoSettelmentTransactions(momoPayAutoSettelmetTrans);

                            var amsTransaction = AMSTransactionsDBHelper.GetAMSTransactionByTxnId(requestParameter.TransactionId);
                            amsTransaction.IsSettled = true;
                            AMSTransactionsDBHelper.SaveAMSTransaction(amsTransaction);
                            // Adds a withdraw-commission AMS row mirroring the settled one with
                            // Amount and NetAmount negated (an Amount of 500 becomes -500), fees
                            // and tips zeroed, and the host's financialTransactionId as the
                            // external reference.
                            AMSTransactionsDBHelper.SaveAMSTransaction(new AMSTransactions()
                            {
                                TxnId = amsTransaction.TxnId,
                                TransactionTypeId = (int)Common.Constants.OtherConstants.AMSTransactionType.WithdrawCommission,
                                Amount = amsTransaction.Amount * -1,
                                CRDRType = 0,
                                MDRCalcValue = 0,
                                ConvFees = 0,
                                Tips = 0,
                                AcqFees = 0,
                                NetAmount = amsTransaction.NetAmount * -1,
                                CreateDateTime = DateTime.Now,
                                UpdateDateTime = DateTime.Now,
                                ConsumerAmount = 0,
                                MerchantRefID = amsTransaction.MerchantRefID,
                                IsSettled = true,
                                IsWithdrawal = true, 
                                IsSuspect = false, 
                                ExternalReferenceId = getTransferStatusRes?.financialTransactionId,
                            });

                            // The callback is closed as completed, records the transaction id, and
                            // is removed from pending requests so no retry follows.
                            callBackRequest.CallBackStatus = CallBackStatus.Completed;
                            callBackRequest.ResponseStr = momoPayResponse?.ResponseStr;
                            callBackRequest.TransactionId = requestParameter.TransactionId;
                            callBackRequest.IsProcessing = false;
                            MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(callBackRequest);
                            MoMoPayCallBackManager.PendingRequests.TryRemove(requestParameter.ReferenceId, out PendingRequest pendingRequest);

                        }
                    }
                }
                // On the normal path the response is returned as constructed, with none of its
                // fields set in this method.
                InternalResponse = JsonConvert.SerializeObject(responseParameter);
                SaveCommunicationLogsAndExceptionLogs(FillCommunicationLogObj(requestParameter), out currCommunicationLogId);
                return responseParameter;
            }
            catch (Exception ex)
            {
                InternalResponse = JsonConvert.SerializeObject(responseParameter);
                // The exception is added to the details list before logging so the saved log
                // includes it.
                ListExceptionDetails.Add(new ExceptionDetails(ex));
                SaveCommunicationLogsAndExceptionLogs(FillCommunicationLogObj(requestParameter), out currCommunicationLogId);
                // Rethrows after logging, keeping the original stack trace for the caller.
                throw;
            }
        }
    }
}
