/*
 * Asks the MoMo payment host for the outcome of a delivery-amount transfer and, on success,
 * settles the delivery settlement row, its transfer-status row, the payment's ledger entry and,
 * when nothing else is open, the master transaction. A stored callback record found by ReferenceId
 * controls the work: only a NEW record of the delivery callback type whose host is known is
 * processed. A final failure marks the record ERROR and drops it from the pending set. A reply
 * that is not yet final resets it to NEW and schedules a rerun. Success marks it PROCESSED. The
 * ledger withdrawal uses the delivery amount carried on the request, and the commission row may be
 * left out of the master's completeness check depending on the bank's commission account setting.
 */
using Common.Constants;
using Common.Message.IntegrationMessages;
using Common.Message.IntegrationMessages.MOMOPay;
using Common.Message.MoMoPayManagement;
using Common.DbPropertyLayer;
using Framework.Definitions;
using Framework.Manager;
using Hangfire;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using System;
using System.Linq;
using System.Net;

namespace Framework.Core
{
    /// <summary>
    /// Closes the generic operation over the concrete delivery-status request and response types,
    /// so it can be used without type arguments.
    /// </summary>
    public class ChkTransferDeliveryAmountStatus : ChkTransferDeliveryAmountStatus<MomoPayCheckTransferDeliveryAmountStatusReq, MomoPayCheckTransferDeliveryAmountStatusRes>
    {

    }
    public class ChkTransferDeliveryAmountStatus<T, R> : SOLRANEXOperationBase<T, R>
    where T : MomoPayCheckTransferDeliveryAmountStatusReq, new()
    where R : MomoPayCheckTransferDeliveryAmountStatusRes, new()
    {
        /// <summary>
        /// Holds the id produced by the latest log save; every call overwrites it.
        /// </summary>
        public long currCommunicationLogId;

        public override R ExecuteOperation(T requestParameter)
        {
            R internalRes = new R();

            try
            {
                // Ineligible records, records with no match and unknown hosts fall through to the
                // final return without writing a communication log; only the host-call paths and
                // the catch block log.
                var momoPayCallBackRequest = MomoPayCallBackRequestDBHelper.GetMomoPayCallBackRequest(requestParameter.ReferenceId);
                if (momoPayCallBackRequest != null && momoPayCallBackRequest.CallBackType == (short)MOMOPayConstants.CallBackType.CHECKTRANSFERDELIVERYAMOUNTSTATUS && momoPayCallBackRequest.CallBackStatus == MomoPayCallBackRequestDBHelper.CallBackStatus.NEW)
                {
                    InternalRequest = Newtonsoft.Json.JsonConvert.SerializeObject(requestParameter);

                    var host = MWServer.Instance.HostsFactory.HostsList.FirstOrDefault(
                        x => x.HostRefId == momoPayCallBackRequest.HostRefId);
                    if (host != null)
                    {
                        var MOMOPayConfigurations = new MOMOPayConfigurations()
                        {
                            TransactionType = MOMOPayConstants.MOMOPayTransactionType.MERCHANT_TRANSFER,
                            RequestReferenceId = requestParameter.ReferenceId.ToString()
                        };

                        ExternalRequest = Newtonsoft.Json.JsonConvert.SerializeObject(MOMOPayConfigurations);
                        // The request carries only the transfer type and the reference id as a
                        // string.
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
                        ExternalResponse = Newtonsoft.Json.JsonConvert.SerializeObject(subMerchantTransferStatus);

                        // Success needs HTTP 200, a non-null body that parses, and status
                        // "SUCCESSFUL"; every other reply takes this branch.
                        if (res == null || MOMOPayExternalRes == null || MOMOPayExternalRes.ResponseStr == null
                                 || MOMOPayExternalRes.ResponseCode != HttpStatusCode.OK || subMerchantTransferStatus == null || subMerchantTransferStatus.status != "SUCCESSFUL")
                        {
                            momoPayCallBackRequest.IsProcessing = false;
                            momoPayCallBackRequest.ResponseStr = MOMOPayExternalRes?.ResponseStr;

                            // HTTP 500, 400 or 404, or 200 with status "FAILED", is final and ends
                            // as ERROR. Anything else, such as no reply or status "PENDING", is
                            // reset to NEW for a rerun.
                            if (MOMOPayExternalRes != null && (MOMOPayExternalRes.ResponseCode == HttpStatusCode.InternalServerError ||
                                MOMOPayExternalRes.ResponseCode == HttpStatusCode.BadRequest ||
                                MOMOPayExternalRes.ResponseCode == HttpStatusCode.NotFound ||
                                (MOMOPayExternalRes.ResponseCode == HttpStatusCode.OK && subMerchantTransferStatus?.status == "FAILED")))
                            {
                                momoPayCallBackRequest.CallBackStatus = MomoPayCallBackRequestDBHelper.CallBackStatus.ERROR;
                                MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(momoPayCallBackRequest);

                                MoMoPayCallBackManager.PendingRequests.TryRemove(requestParameter.ReferenceId, out _);
                            }
                            else
                            {
                                momoPayCallBackRequest.CallBackStatus = MomoPayCallBackRequestDBHelper.CallBackStatus.NEW;
                                MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(momoPayCallBackRequest);

                                // The rerun is registered under the same reference id with the
                                // callback type passed here.
                                MoMoPayCallBackManager.ToReRunAgain(requestParameter.ReferenceId, (short)MOMOPayConstants.CallBackType.CHECKTRANSFERCOMMISSIONAMOUNTSTATUS);
                            }

                            InternalResponse = Newtonsoft.Json.JsonConvert.SerializeObject(internalRes);

                            SaveCommunicationLogsAndExceptionLogs(FillCommunicationLogObj(requestParameter), out currCommunicationLogId);

                            return internalRes;
                        }

                        // The delivery settlement row is marked settled before the completeness
                        // check below, so that check counts it as done.
                        var deliveryRecord = MomoPaySettelmentAfterDeliveryDbHelper.GetByTxnIdAndMerchantRefId(requestParameter.TransactionId, requestParameter.MerchantRefId);
                        deliveryRecord.IsSettled = true;
                        MomoPaySettelmentAfterDeliveryDbHelper.SaveMomoPaySettelmentAfterDelivery(deliveryRecord);

                        // This passes the settlement row's Id as the first argument; the
                        // commission check passes it in the second position.
                        var subMerchant = MomoPaySettelmentAfterDeliveryDbHelper.GetSubMerchantDataByDeliveryOriginalId(deliveryRecord.Id, null, null);

                        if (subMerchant != null)
                        {
                            // Unlike the commission check, the transfer-status row is marked
                            // settled whenever it exists, whatever the sub-merchant row's own flag
                            // says.
                            var validateMomoPayTransferAfterDeliveryStatus = MomoPayTransferAfterDeliveryStatusDbHelper.GetByTxnId(subMerchant.TransactionId);
                            if (validateMomoPayTransferAfterDeliveryStatus != null)
                            {
                                validateMomoPayTransferAfterDeliveryStatus.IsSettled = true;
                                MomoPayTransferAfterDeliveryStatusDbHelper.SaveMomoPayTransfetAfterDeliveryStatus(validateMomoPayTransferAfterDeliveryStatus);
                            }
                        }

                        var amsMomoPayPayment = AMSTransactionsDBHelper.GetAMSTransactionByTxnId(deliveryRecord.TransactionId ?? 0);

                        // The IsSettled guard keeps a repeated success from writing a second
                        // withdrawal for the same payment.
                        if (!amsMomoPayPayment.IsSettled)
                        {
                            amsMomoPayPayment.IsSettled = true;
                            AMSTransactionsDBHelper.SaveAMSTransaction(amsMomoPayPayment);

                            AMSTransactionsDBHelper.SaveAMSTransaction(new AMSTransactions()
                            {
                                TxnId = amsMomoPayPayment.TxnId,
                                TransactionTypeId = (int)AMSTransactionType.Withdrawal,
                                Amount = decimal.Parse((requestParameter.TransactionDeliveryAmount ?? 0).ToString()) * -1,
                                CRDRType = 0,
                                MDRCalcValue = 0,
                                ConvFees = 0,
                                Tips = 0,
                                AcqFees = 0,
                                NetAmount = decimal.Parse((requestParameter.TransactionDeliveryAmount ?? 0).ToString()) * -1,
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

                        // Refund rows are excluded from the set that decides whether the master
                        // can settle.
                        var allSubMerchantSettelmentsForThisvoucherDeliveryMaster = MomoPaySettelmentAfterDeliveryDbHelper.GetAllMasterTransactionSubMerchantsData(deliveryRecord.MasterTransactionId).Where(x => x.IsRefund == false);

                        
                        // Finds the first row that records a CommissionOriginalId; that id points
                        // at the commission row for this master.
                        var momoPaySettelmentAfterDeliveryMasterTxn = allSubMerchantSettelmentsForThisvoucherDeliveryMaster.FirstOrDefault(x
                            => x.CommissionOriginalId.HasValue && x.MasterTransactionId == deliveryRecord.MasterTransactionId);

                        if (momoPaySettelmentAfterDeliveryMasterTxn != null)
                        {
                            // The bank is taken from the host (0 when BankId is null), and its
                            // commission merchant's MoMo account decides whether commission
                            // transfers count.
                            var momoPayAccount = MomoPayAccountDbHelper.GetMomoPayAccount(MerchantDBHelper.GetBankCommissionMerchant(host.BankId ?? 0).MomoPayAccountId ?? 0);

                            if (!momoPayAccount.AllowTransferCommissionAmount)
                            {
                                // When commission transfers are not allowed, the commission row is
                                // dropped from the check. Otherwise an unsettled commission row
                                // would block the master forever. For example, with a settled
                                // delivery row and an unsettled commission row with Id 7, removing
                                // Id 7 leaves nothing open.
                                allSubMerchantSettelmentsForThisvoucherDeliveryMaster = allSubMerchantSettelmentsForThisvoucherDeliveryMaster.Where(x => x.Id != momoPaySettelmentAfterDeliveryMasterTxn.CommissionOriginalId);
                            }
                        }

                        // Any on an empty set is false, so a master with no remaining rows is
                        // treated as fully settled.
                        var anyUnSettledMomoPaySettelmentAfterDelivery =
                                    allSubMerchantSettelmentsForThisvoucherDeliveryMaster.Any(x => x.IsSettled == false);



                        var amsMomoPayPaymentMasterData = AMSTransactionsDBHelper.GetAMSTransactionByTxnId(deliveryRecord.MasterTransactionId);
                        // The master's IsSettled flag makes sure only one call writes the master
                        // withdrawal.
                        if (!anyUnSettledMomoPaySettelmentAfterDelivery && !amsMomoPayPaymentMasterData.IsSettled)
                        {
                            amsMomoPayPaymentMasterData.IsSettled = true;
                            // Unlike the commission check, UpdateDateTime is not refreshed on the
                            // master row here.
                            AMSTransactionsDBHelper.SaveAMSTransaction(amsMomoPayPaymentMasterData);

                            AMSTransactionsDBHelper.SaveAMSTransaction(
                                new AMSTransactions()
                                {
                                    TxnId = deliveryRecord.MasterTransactionId,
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


                        // Final state for the success path: PROCESSED, the raw body and the
                        // transaction id are saved, then the reference leaves the pending set.
                        momoPayCallBackRequest.CallBackStatus = MomoPayCallBackRequestDBHelper.CallBackStatus.PROCESSED;
                        momoPayCallBackRequest.ResponseStr = MOMOPayExternalRes.ResponseStr;
                        momoPayCallBackRequest.TransactionId = requestParameter.TransactionId;
                        momoPayCallBackRequest.IsProcessing = false;
                        MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(momoPayCallBackRequest);

                        MoMoPayCallBackManager.PendingRequests.TryRemove(requestParameter.ReferenceId, out _);

                        InternalResponse = Newtonsoft.Json.JsonConvert.SerializeObject(internalRes);

                        SaveCommunicationLogsAndExceptionLogs(FillCommunicationLogObj(requestParameter), out currCommunicationLogId);
                    }
                }
                return internalRes;
            }
            catch (Exception e)
            {
                // On failure the logged internal response is the serialized exception, not the
                // default response.
                InternalResponse = Newtonsoft.Json.JsonConvert.SerializeObject(e);

                ListExceptionDetails.Add(new ExceptionDetails(e));

                // Writes already saved in the try block stay saved; the log is written and the
                // exception rethrown.
                SaveCommunicationLogsAndExceptionLogs(FillCommunicationLogObj(requestParameter), out currCommunicationLogId);

                throw;
            }
        }

        /// <summary>
        /// Builds the log entry from the request alone. It links the transaction and merchant and
        /// uses the merchant's default terminal node, which is null when there is none. The request
        /// time is stored as a string.
        /// </summary>
        public override CommunicationLog FillCommunicationLogObj(T request)
        {
            var terminal = TerminalDBHelper.GetOneDefaultTerminalByMerchantRefId(request.MerchantRefId);

            var communicationLog = new CommunicationLog()
            {
                TransactionLogId = request.TransactionId,
                MerchantRefId = (int)request.MerchantRefId,
                TerminalNodeId = terminal?.NodeId,
                RequestDateTime = DateTime.Now.ToString()
            };
            return communicationLog;
        }

    }
}
