/*
 * Checks, through the MoMo host adapter, whether a pending after-delivery withdrawal has
 * completed, and if it has, settles it in the accounting tables and starts the follow-on
 * transfers. ExecuteOperation loads the callback record by reference id, asks the host for the
 * withdrawal status, and branches on the reply. On success it marks the settlement row, the AMS
 * row and the callback as settled, then queues Hangfire jobs for the delivery, logistics-fee and
 * commission transfers. Each of those jobs loads its own settlement row and either closes a zero
 * amount locally or sends a TransferBalance request whose result arrives later as a callback. A
 * failed or still-pending reply updates the callback record, and a pending one is handed back to
 * MoMoPayCallBackManager for another attempt.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Helpers;
using Common.Message;
using Common.Message.IntegrationMessages;
using Common.Message.IntegrationMessages.MOMOPay;
using Common.Message.MarketPlaceManagement.Promotion;
using Common.Message.MoMoPayManagement;
using Framework.Manager;
using Hangfire;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using SOLRANEX.EntityDBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Utilities;
using System;
using System.Linq;
using Terminal = Common.DbPropertyLayer.Terminal;

namespace Framework.Core
{
    /// <summary>
    /// Operation bound to the check-transfer-status-after-delivery request and response types; the
    /// base class supplies the InternalRequest/ExternalRequest/ExternalResponse fields, the
    /// exception list and the communication-log saving that every method here writes to.
    /// </summary>
    public class ChkTransferStatusAfterDelivery<T, R> : SOLRANEXOperationBase<T, R> where T : MoMoPayCheckTransferStatusAndSettleTransactionAfterDeliveryReq, new()
                                                                               where R : MoMoPayCheckTransferStatusAndSettleTransactionAfterDeliveryRes, new()
    {
        /// <summary>
        /// Receives the id written by each SaveCommunicationLogsAndExceptionLogs call; every save
        /// overwrites it, so it holds the id of the most recent log written by this instance.
        /// </summary>
        long currCommunicationLog;
        /// <summary>
        /// Pass-through override: reading and writing both go straight to the base property, so it
        /// adds no behaviour of its own.
        /// </summary>
        protected override string AdditionalExternalRequest
        {
            get { return base.AdditionalExternalRequest; }
            set { base.AdditionalExternalRequest = value; }
        }
        /// <summary>
        /// Pass-through override of the base response property, kept symmetric with
        /// AdditionalExternalRequest.
        /// </summary>
        protected override string AdditionalExternalResponse
        {
            get { return base.AdditionalExternalResponse; }
            set { base.AdditionalExternalResponse = value; }
        }

        /// <summary>
        /// Returns an empty R in every path that does not throw; the work is done through database
        /// saves, host calls and queued jobs, not through fields of the result. Any exception
        /// escaping the body is recorded in the communication log and rethrown to the caller.
        /// </summary>
        public override R ExecuteOperation(T requestParameter)
        {
            R requestResult = new R();
            try
            {
                //********************* Initialize Variables *********************//
                this.InternalRequest = JsonConvert.SerializeObject(requestParameter);
                // The callback record is looked up by the request's ReferenceId, which is the same
                // id later sent to the host and used as the PendingRequests key.
                var callBackRequest = MomoPayCallBackRequestDBHelper.GetMomoPayCallBackRequest(requestParameter.ReferenceId);
                // Only a record of the CheckTransferStatusAfterDelivery type that is still Pending
                // is processed; a missing record, another type or any other status makes the
                // method return the empty result without touching the host or writing a log.
                if (callBackRequest != null && callBackRequest.CallBackType == (short)MoMoPayCallBackTypeEnum.CheckTransferStatusAfterDelivery && callBackRequest.CallBackStatus == (int)MoMoPayCallBackStatusEnum.Pending)
                {


                    //********************* Initialize Variables *********************//
                    var host = MWServer.Instance.HostsFactory.HostsList.FirstOrDefault(x => x.HostRefId == callBackRequest.HostRefId);
                    // With no host whose HostRefId matches the callback record, nothing is sent
                    // and the empty result is returned without a log entry.
                    if (host != null)
                    {
                        // Message format and type come from the host so the base class logs this
                        // exchange under that host's settings.
                        MessageFormatId = (int)host.MessageFormat;
                        MessageTypeId = (int)host.MessageType;
                        // The status query carries no body; the adapter gets only the
                        // GetWithdrawalStatus type and the reference id as a string, which it uses
                        // to identify the withdrawal being checked.
                        MOMOPayConfigurations MOMOPayConfiguration = new MOMOPayConfigurations() { TransactionType = MOMOPayConstants.MOMOPayTransactionType.GetWithdrawalStatus, RequestReferenceId = requestParameter.ReferenceId.ToString() };
                        this.ExternalRequest = JsonConvert.SerializeObject(MOMOPayConfiguration);

                        //********************* Prepare Transfer Request Model *********************//
                        var req = MomoPayTransferAfterDeliveryStatusDbHelper.GetByTxnId(requestParameter.TransactionId);
                        //********************* Send Request To MOMOPayAdapter *********************//
                        var response = host.SendMessage(null, MOMOPayConfiguration);
                        // The raw host reply is serialized before any checks so the log keeps it
                        // even when it cannot be parsed.
                        this.ExternalResponse = JsonConvert.SerializeObject(response);


                        // Both stay null unless the host returned something with a non-blank
                        // ResponseStr; the branches below rely on that to tell "no usable answer"
                        // apart from an explicit failure.
                        MOMOPayExternalRes mOMOPayExternalRes = null;
                        GetTransferStatusRes GetTransferStatusRes = null;
                        if (response != null)
                        {
                            // A direct cast: a reply of any other type throws InvalidCastException
                            // here, which the outer catch logs and rethrows.
                            mOMOPayExternalRes = (MOMOPayExternalRes)response;
                            if (mOMOPayExternalRes != null && !string.IsNullOrWhiteSpace(mOMOPayExternalRes.ResponseStr))
                            {
                                // The body is parsed only when there is text to parse; a malformed
                                // body throws a JSON exception into the outer catch.
                                GetTransferStatusRes = JsonConvert.DeserializeObject<GetTransferStatusRes>(mOMOPayExternalRes.ResponseStr);
                            }
                        }

                        // Success requires every link to be present: a reply, a non-null body,
                        // HTTP 200 and a status of exactly "SUCCESSFUL". Anything else, including
                        // a 200 with "PENDING" or a null reply, falls to the else branch.
                        if (response != null && mOMOPayExternalRes != null && mOMOPayExternalRes.ResponseStr != null && mOMOPayExternalRes.ResponseCode == System.Net.HttpStatusCode.OK && GetTransferStatusRes != null && GetTransferStatusRes.status == "SUCCESSFUL")
                        {
                            #region Process if status is successful
                            // The settlement row for this transaction and merchant is marked
                            // settled first and saved before the AMS check, so it stays settled
                            // even on the early-return path below.
                            var childMerchantReq = MomoPaySettelmentAfterDeliveryDbHelper.GetByTxnIdAndMerchantRefId(requestParameter.TransactionId, requestParameter.MerchantRefId);
                            childMerchantReq.IsSettled = true;
                            MomoPaySettelmentAfterDeliveryDbHelper.SaveMomoPaySettelmentAfterDelivery(childMerchantReq);

                            // The AMS row for the transaction decides whether the master-merchant
                            // withdrawal entry has already been written.
                            var ams = AMSTransactionsDBHelper.GetAMSTransactionByTxnId(requestParameter.TransactionId);

                            // On this early return the callback record keeps its Pending status,
                            // no withdrawal row is added, and none of the background transfers are
                            // queued.
                            if (ams.IsSettled) // possibly came from change callback status
                            {

                                InternalResponse = JsonConvert.SerializeObject(requestResult);
                                SaveCommunicationLogsAndExceptionLogs(FillCommunicationLogObj(requestParameter), out currCommunicationLog);
                                return requestResult;

                            }
                            /// add one withdrawal amount in favour of master merchant
                            ams.IsSettled = true;
                            // The AMS row is flagged settled before the offsetting entry is
                            // written, so a later run that reaches the check above returns early
                            // instead of adding a second withdrawal.
                            AMSTransactionsDBHelper.SaveAMSTransaction(ams);
                            // Offsetting withdrawal entry of type 999 that mirrors the original
                            // with the sign flipped: an AMS row with Amount 5000 and NetAmount
                            // 4800 produces Amount -5000 and NetAmount -4800, while every fee
                            // field is zero. ExternalReferenceId keeps the host's financial
                            // transaction id.
                            var withdrwalAmsMaster = new AMSTransactions()
                            {
                                TxnId = ams.TxnId,
                                TransactionTypeId = 999,
                                Amount = ams.Amount * (-1),
                                CRDRType = 0.0m,
                                MDRCalcValue = 0.0m,
                                ConvFees = 0.0m,
                                Tips = 0.0m,
                                AcqFees = 0.0m,
                                NetAmount = ams.NetAmount * (-1),
                                CreateDateTime = DateTime.Now,
                                UpdateDateTime = DateTime.Now,
                                ConsumerAmount = 0,
                                MerchantRefID = ams.MerchantRefID,
                                IsSettled = true,
                                IsWithdrawal = true,
                                IsSuspect = false,
                                ExternalReferenceId = GetTransferStatusRes?.financialTransactionId
                            };


                            // Saved as a separate row; the original AMS row is left as it is apart
                            // from its settled flag.
                            AMSTransactionsDBHelper.SaveAMSTransaction(withdrwalAmsMaster);

                            // The callback record is closed as Success with the host's reply text
                            // and the transaction id, and IsProcessing is cleared so it is no
                            // longer treated as in flight.
                            callBackRequest.CallBackStatus = (short)MoMoPayCallBackStatusEnum.Success;
                            callBackRequest.ResponseStr = mOMOPayExternalRes.ResponseStr;
                            callBackRequest.TransactionId = requestParameter.TransactionId;
                            callBackRequest.IsProcessing = false;
                            MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(callBackRequest);
                            // Removal from the in-memory queue stops MoMoPayCallBackManager from
                            // running this check again; TryRemove does nothing if the reference id
                            // is not queued.
                            MoMoPayCallBackManager.PendingRequests.TryRemove(requestParameter.ReferenceId, out var pending);

                            // The redirect happens only when the request carries a callback URL; a
                            // blank or missing URL skips it.
                            if (!string.IsNullOrWhiteSpace(requestParameter.CallBackURL))
                            {
                                try
                                {
                                    // The second argument false asks ASP.NET not to end the
                                    // response, so execution carries on to the remaining
                                    // settlement steps after the redirect is set.
                                    System.Web.HttpContext.Current.Response.Redirect(requestParameter.CallBackURL, false);

                                }
                                catch (Exception ex)
                                {
                                    // A failed redirect is logged and swallowed; the settlement
                                    // steps below still run, so a second log entry follows for the
                                    // same request.
                                    ListExceptionDetails.Add(new ExceptionDetails(ex));

                                    InternalResponse = JsonConvert.SerializeObject(requestResult);
                                    SaveCommunicationLogsAndExceptionLogs(FillCommunicationLogObj(requestParameter), out currCommunicationLog);

                                }
                            }


                            /// save MomoPayTransferAfterDeliveryStatus req and save withdrow amount 
                            req.Status = MomoPayTransferAfterDeliveryStatusEum.Successful;
                            // The status row loaded before the host call is marked Successful and
                            // settled only after the AMS and callback updates have been saved.
                            req.IsSettled = true;
                            MomoPayTransferAfterDeliveryStatusDbHelper.SaveMomoPayTransfetAfterDeliveryStatus(req);
                            InternalResponse = JsonConvert.SerializeObject(requestResult);

                            // Logged before the background jobs are queued, so the log covers the
                            // settlement even if queueing fails.
                            SaveCommunicationLogsAndExceptionLogs(FillCommunicationLogObj(requestParameter), out currCommunicationLog);


                            try
                            {
                                #region Transfer delivery amount from master merchant to sub merchant
                                // Hangfire stores the method call with its arguments serialized at
                                // this point and runs it later on an instance it creates, so the
                                // job sees a copy of childMerchantReq and none of this instance's
                                // fields. The delivery transfer is always queued; the method
                                // itself decides whether there is anything to send.
                                BackgroundJob.Enqueue(() => TransferDeliveryAmount(childMerchantReq, host.HostID, requestParameter.TransactionAmount));
                                #endregion


                                // Logistics fees are queued only when the settlement row records a
                                // positive fee; zero or negative skips the job.
                                if (childMerchantReq.LogisticFeesAmount > 0)
                                {
                                    #region Transfer logistics fees from master merchant to sub merchant 
                                    BackgroundJob.Enqueue(() => TransferLogisticFees(childMerchantReq, host.HostID));

                                    #endregion
                                }

                                // The commission job is gated on the bank commission merchant of
                                // the host's bank (bank id 0 when the host has none) having a MoMo
                                // account that allows commission transfers. Any exception from
                                // these lookups goes to the catch below.
                                if (MomoPayAccountDbHelper.GetMomoPayAccount((MerchantDBHelper.GetBankCommissionMerchant(host.BankId ?? 0)).MomoPayAccountId.GetValueOrDefault()).AllowTransferCommissionAmount)
                                {
                                    #region Transfer commission amount from master merchant to bank commission merchant
                                    // Queued after the settlement has been committed, so the
                                    // commission transfer always runs against a transaction
                                    // already marked settled.
                                    BackgroundJob.Enqueue(() => TransferCommissionAmount(childMerchantReq, host.HostID));
                                    #endregion
                                }


                            }

                            catch (Exception ex)
                            {
                                //unexpected error
                                ListExceptionDetails.Add(new ExceptionDetails(ex));

                                // A failure while queueing is logged and rethrown; the outer catch
                                // then logs the same request again before rethrowing to the
                                // caller.
                                InternalResponse = JsonConvert.SerializeObject(requestResult);
                                SaveCommunicationLogsAndExceptionLogs(FillCommunicationLogObj(requestParameter), out currCommunicationLog);
                                throw;
                            }
                            #endregion

                        }
                        else
                        {
                            #region Error Response
                            ///Process if still pending or error
                            callBackRequest.IsProcessing = false;
                            // An explicit failure is HTTP 400, 404 or 500, or a 200 whose status
                            // is "FAILED"; a null reply, any other code, or a 200 with another
                            // status is treated as still pending.
                            if (mOMOPayExternalRes != null && (mOMOPayExternalRes.ResponseCode == System.Net.HttpStatusCode.BadRequest || mOMOPayExternalRes.ResponseCode == System.Net.HttpStatusCode.NotFound || mOMOPayExternalRes.ResponseCode == System.Net.HttpStatusCode.InternalServerError || (mOMOPayExternalRes.ResponseCode == System.Net.HttpStatusCode.OK && GetTransferStatusRes?.status == "FAILED")))
                            {
                                // On failure the callback record is closed as Failed, the status
                                // row is set back to Pending by default, and the reference id
                                // leaves the in-memory queue so it is not polled again.
                                callBackRequest.CallBackStatus = (short)MoMoPayCallBackStatusEnum.Failed;
                                callBackRequest.ResponseStr = mOMOPayExternalRes?.ResponseStr;
                                req.Status = MomoPayTransferAfterDeliveryStatusEum.Pending;
                                MoMoPayCallBackManager.PendingRequests.TryRemove(requestParameter.ReferenceId, out var pending);
                                MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(callBackRequest);
                                // A 500 is treated as final only when the host gives one of the
                                // two listed reasons; for example a 500 with reason
                                // "NOT_ENOUGH_FUNDS" sets the row to Failed, while a 500 with any
                                // other reason, or a 400, leaves it Pending.
                                if (mOMOPayExternalRes.ResponseCode == System.Net.HttpStatusCode.InternalServerError)
                                {
                                    if (GetTransferStatusRes?.reason == "INTERNAL_PROCESSING_ERROR" || GetTransferStatusRes?.reason == "NOT_ENOUGH_FUNDS")
                                        req.Status = MomoPayTransferAfterDeliveryStatusEum.Failed;
                                }

                                // The status row is saved only in this failure branch; the pending
                                // branch below leaves it unchanged.
                                MomoPayTransferAfterDeliveryStatusDbHelper.SaveMomoPayTransfetAfterDeliveryStatus(req);



                            }
                            else
                            {
                                // Still pending: the record stays Pending with the latest reply
                                // text and is rescheduled, with a value of 1 for hosts flagged for
                                // manual status checks and 10 otherwise.
                                callBackRequest.CallBackStatus = (short)MoMoPayCallBackStatusEnum.Pending;
                                callBackRequest.ResponseStr = mOMOPayExternalRes?.ResponseStr;
                                MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(callBackRequest);
                                MoMoPayCallBackManager.ToReRunAgain(requestParameter.ReferenceId, host.ManualCheckStatus ? 1 : 10);
                            }





                            // Both failure and pending outcomes write one log entry with the empty
                            // result.
                            InternalResponse = JsonConvert.SerializeObject(requestResult);
                            SaveCommunicationLogsAndExceptionLogs(FillCommunicationLogObj(requestParameter), out currCommunicationLog);
                            #endregion

                        }



                    }
                }



                // Reached by every path that did not return early or throw, including the early
                // exits that skipped the host entirely.
                return requestResult;
            }
            catch (Exception ex)
            {
                // Any unhandled error is recorded in the exception list, logged with the empty
                // result, and rethrown unchanged so the caller still sees it.
                ListExceptionDetails.Add(new ExceptionDetails(ex));

                InternalResponse = JsonConvert.SerializeObject(requestResult);
                SaveCommunicationLogsAndExceptionLogs(FillCommunicationLogObj(requestParameter), out currCommunicationLog);
                throw;
            }
        }

        /// <summary>
        /// Queued Hangfire job that pays the logistics fee portion of a settled transaction from
        /// the master merchant to the sub merchant. It works on the settlement row named by
        /// LogisticFeesOriginalId and ends either by closing a zero amount locally or by sending a
        /// transfer and registering a callback. Every exception is caught and logged here, so the
        /// job does not fail in Hangfire and is not retried by it.
        /// </summary>
        public void TransferLogisticFees(MomoPaySettelmentAfterDelivery childMerchantReq, int hostID)
        {
            var subMerchantReq = new MomoPaySettelmentAfterDelivery();
            try
            {
                // Without a linked logistics-fee row there is nothing to transfer, and the method
                // goes straight to logging an empty settlement row.
                if (childMerchantReq.LogisticFeesOriginalId != null)
                {
                    subMerchantReq = MomoPaySettelmentAfterDeliveryDbHelper.GetById(childMerchantReq.LogisticFeesOriginalId.Value);
                    this.InternalRequest = JsonConvert.SerializeObject(subMerchantReq);
                    // A zero amount needs no host transfer: the row is simply marked settled. If
                    // the row is null this comparison is false and control falls to the else
                    // branch.
                    if (subMerchantReq?.Amount == 0)
                    {
                        subMerchantReq.IsSettled = true;
                        MomoPaySettelmentAfterDeliveryDbHelper.SaveMomoPaySettelmentAfterDelivery(subMerchantReq);
                        // True when no non-refunded settlement row for the master transaction is
                        // still unsettled. For example, rows (settled), (settled) and (refunded,
                        // unsettled) give true; an empty list also gives true.
                        bool isSettleAll = !MomoPaySettelmentAfterDeliveryDbHelper.GetAllMasterTransactionSubMerchantsData(subMerchantReq.MasterTransactionId).Where(x => !x.IsRefund).Any(x => x.IsSettled == false);
                        var amsMaster = AMSTransactionsDBHelper.GetAMSTransactionByTxnId(subMerchantReq.MasterTransactionId);
                        // The master AMS row is settled and offset only once: when all parts are
                        // settled and it is not already flagged.
                        if (isSettleAll && !amsMaster.IsSettled)
                        {
                            amsMaster.IsSettled = true;
                            AMSTransactionsDBHelper.SaveAMSTransaction(amsMaster);
                            // Same offsetting entry as in ExecuteOperation: type 999 with Amount
                            // and NetAmount negated and fees zero, but without an external
                            // reference id.
                            AMSTransactionsDBHelper.SaveAMSTransaction(new AMSTransactions()
                            {
                                TxnId = amsMaster.TxnId,
                                TransactionTypeId = 999,
                                Amount = (-1) * amsMaster.Amount,
                                CRDRType = 0.0m,
                                MDRCalcValue = 0.0m,
                                ConvFees = 0.0m,
                                Tips = 0.0m,
                                AcqFees = 0.0m,
                                NetAmount = amsMaster.NetAmount * (-1),
                                CreateDateTime = DateTime.Now,
                                UpdateDateTime = DateTime.Now,
                                ConsumerAmount = 0,
                                MerchantRefID = amsMaster.MerchantRefID,
                                IsSettled = true,
                                IsWithdrawal = true,
                                IsSuspect = false,


                            });
                        }


                    }
                    else
                    {
                        // A row already settled or refunded is rejected with a business exception,
                        // which the catch below logs; no transfer is sent.
                        if (subMerchantReq.IsSettled)
                            throw new SOLRANEXBusinessException(Common.Constants.MwServerConstants.TransactionAlreadySetteled);

                        else if (subMerchantReq.IsRefund)
                            throw new SOLRANEXBusinessException(Common.Constants.MwServerConstants.TransactionAlreadyRefunded);

                        else
                        {
                            // The host is found by numeric HostID, because only that id is passed
                            // into the job; each null-conditional step yields null if the server
                            // or host list is not available, and then nothing is sent.
                            var host = MWServer.Instance?.HostsFactory?.HostsList?.FirstOrDefault(x => x.HostID == hostID);
                            if (host != null)
                            {
                                // The transfer proceeds only for a MoMo-enabled merchant with a
                                // linked MoMo account whose IsLogisticFees flag is set; failing
                                // any of these conditions ends the method quietly with just the
                                // log entry.
                                var merchantData = MerchantDBHelper.GetMerchant(subMerchantReq.MerchantRefId, false);
                                if (merchantData != null && merchantData.IsMoMoPay && merchantData.MomoPayAccountId != null)
                                {
                                    var momopayAccData = MomoPayAccountDbHelper.GetMomoPayAccount(merchantData.MomoPayAccountId.GetValueOrDefault());
                                    if (momopayAccData.IsLogisticFees)
                                    {
                                        // Both the sub transaction and the master transaction are
                                        // needed: the amount comes from the sub transaction and
                                        // the currency, receipt number and URN from the master.
                                        if (subMerchantReq.TransactionId != null)
                                        {
                                            var trans = TransactionDBHelper.GetTransaction(subMerchantReq.TransactionId.GetValueOrDefault());
                                            var masterTransaction = TransactionDBHelper.GetTransaction(subMerchantReq.MasterTransactionId);
                                            // The currency's decimal fraction drives the
                                            // conversion of the stored integer amount into the
                                            // decimal amount sent to the host.
                                            int fraction = CurrencyManagement.GetDecimalFraction(masterTransaction.CurrencyId);
                                            decimal amount = AmountConverter.ConvertFromPiaster(trans.Amount, fraction);

                                            // ******************* Create parameters for transfer to be send to host over background job
                                            var requestGuid = Guid.NewGuid();
                                            // A fresh Guid serves both as the host's request
                                            // reference and as the key of the callback record and
                                            // pending entry, which is how the later callback is
                                            // matched to this transfer.
                                            MOMOPayConfigurations MomoConfigration = new MOMOPayConfigurations()
                                            {
                                                TransactionType = MOMOPayConstants.MOMOPayTransactionType.TransferBalance,
                                                RequestReferenceId = requestGuid.ToString()
                                            };
                                            // Transfer body: amount and currency description, the
                                            // sub transaction id as externalId, and the payee
                                            // identified by MSISDN, meaning its mobile number. The
                                            // currency is null if the cache has no entry for the
                                            // master transaction's currency id.
                                            TransferReq requestModel = new TransferReq()
                                            {
                                                amount = AmountConverter.ToString((amount)),
                                                currency = CacheManager.Instance.CurrencyList.FirstOrDefault(s => s.Id == masterTransaction.CurrencyId)?.Describtion,
                                                externalId = trans.ID.ToString(),
                                                payee = new Payer()
                                                {
                                                    partyId = momopayAccData.MomoPayMobileNumber,
                                                    partyIdType = "MSISDN",
                                                },
                                                payeeNote = amount.ToString(),
                                                payerMessage = String.Format("Transfer for transaction id {0} with total amount {1} and net amount {2}  original trx ID {3}  URN {4}", trans.ID, AmountConverter.ConvertFromPiaster(trans.Amount, fraction), amount.ToString(), masterTransaction.ExternalReceiptNo, masterTransaction.URN)

                                            };
                                            // The payee note is overwritten with the full payer
                                            // message, so both carry the same descriptive text.
                                            requestModel.payeeNote = requestModel.payerMessage;
                                            this.ExternalRequest = JsonConvert.SerializeObject(requestModel);
                                            var response = host.SendMessage(requestModel, MomoConfigration);

                                            // ************************ Analysis response and save model **************************** //
                                            this.ExternalResponse = JsonConvert.SerializeObject(response);
                                            // Direct cast, as in ExecuteOperation; a reply of
                                            // another type throws into the catch below.
                                            MOMOPayExternalRes mOMOPayExternalRes = (MOMOPayExternalRes)response;

                                            // ********** make callback preparation to save and add to cash memory to wait for call back  *******
                                            if (mOMOPayExternalRes != null && mOMOPayExternalRes.ResponseCode == System.Net.HttpStatusCode.Accepted)
                                            {
                                                // Only HTTP 202 Accepted counts as sent: the
                                                // transfer completes asynchronously, so a Pending
                                                // callback record is saved with the serialized
                                                // request and the amount as a whole number of the
                                                // stored units.
                                                var requestCallBack = new MomoPayCallBackRequest()
                                                {
                                                    IdGuid = requestGuid,
                                                    CallBackType = (short)MoMoPayCallBackTypeEnum.TransferLogisticFees,
                                                    CallBackStatus = (short)MoMoPayCallBackStatusEnum.Pending,
                                                    MerchantRefId = subMerchantReq.MerchantRefId,
                                                    RequestStr = ExternalRequest,
                                                    TerminalNodeId = trans.TerminalNodeId,
                                                    MobileNumber = momopayAccData.MomoPayMobileNumber,
                                                    TransactionId = subMerchantReq.TransactionId,
                                                    HostRefId = host.HostRefId,
                                                    TransactionAmount = (long)trans.Amount.Value,
                                                    MasterTransactionId = masterTransaction.ID,

                                                };
                                                MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(requestCallBack);
                                                // The in-memory pending entry lets
                                                // MoMoPayCallBackManager check this transfer about
                                                // five minutes from now; TryAdd would skip it only
                                                // if the Guid were already queued.
                                                MoMoPayCallBackManager.PendingRequests.TryAdd(requestGuid, new PendingRequest
                                                {
                                                    RunTime = DateTime.Now.AddMinutes(5),
                                                    CallBackType = (short)MoMoPayCallBackTypeEnum.TransferLogisticFees,
                                                    MobileNumber = momopayAccData.MomoPayMobileNumber,
                                                    HostId = host.HostID,
                                                    TransactionId = trans.ID,
                                                    MerchantRefId = subMerchantReq.MerchantRefId,
                                                    TransactionAmount = (long)trans.Amount.Value,
                                                    MasterTransactionId = masterTransaction.ID
                                                });
                                            }
                                            else
                                            {
                                                // Any other reply, including null, is turned into a
                                                // business exception so the catch below records it.
                                                throw new SOLRANEXBusinessException(MwServerConstants.ErrorResponseCode);
                                            }

                                        }
                                    }
                                }
                            }
                        }
                    }


                }
                // ServiceName is set just before logging because
                // FillDeliveryOrCommissionCommunicationLogObj copies it into the log; on the
                // exception path it is not set.
                subMerchantReq.ServiceName = "TransferLogisticFees";
                SaveCommunicationLogsAndExceptionLogs(FillDeliveryOrCommissionCommunicationLogObj(subMerchantReq), out currCommunicationLog);

            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed here, so the job ends normally and any retry
                // relies on the callback flow rather than on Hangfire.
                ListExceptionDetails.Add(new ExceptionDetails(ex));

                SaveCommunicationLogsAndExceptionLogs(FillDeliveryOrCommissionCommunicationLogObj(subMerchantReq), out currCommunicationLog);
            }
        }


        /// <summary>
        /// Queued Hangfire job that pays the delivery amount from the master merchant to the sub
        /// merchant, following the same zero-amount, validation, transfer and callback steps as the
        /// logistics-fee job but gated on the account's IsDelivery flag. Unlike the other two jobs,
        /// it writes the success log only when a delivery row is linked, and it records the
        /// original transaction amount passed in by the caller on the callback.
        /// </summary>
        public void TransferDeliveryAmount(MomoPaySettelmentAfterDelivery childMerchantReq, int hostId, long transactionamount)
        {
            var subMerchantReq = new MomoPaySettelmentAfterDelivery();
            try
            {

                // With no DeliveryOriginalId the method does nothing and writes no log entry at
                // all.
                if (childMerchantReq.DeliveryOriginalId != null)
                {
                    subMerchantReq = MomoPaySettelmentAfterDeliveryDbHelper.GetById(childMerchantReq.DeliveryOriginalId.Value);
                    this.InternalRequest = JsonConvert.SerializeObject(subMerchantReq);
                    // A zero delivery amount is settled locally with the same all-parts check and
                    // offsetting AMS entry as the logistics-fee job; this version also refreshes
                    // the master row's UpdateDateTime.
                    if (subMerchantReq?.Amount == 0)
                    {
                        subMerchantReq.IsSettled = true;
                        MomoPaySettelmentAfterDeliveryDbHelper.SaveMomoPaySettelmentAfterDelivery(subMerchantReq);
                        bool isSettleAll = !MomoPaySettelmentAfterDeliveryDbHelper.GetAllMasterTransactionSubMerchantsData(subMerchantReq.MasterTransactionId).Where(x => !x.IsRefund).Any(x => x.IsSettled == false);
                        var amsMaster = AMSTransactionsDBHelper.GetAMSTransactionByTxnId(subMerchantReq.MasterTransactionId);
                        if (isSettleAll && !amsMaster.IsSettled)
                        {
                            amsMaster.IsSettled = true;
                            amsMaster.UpdateDateTime = DateTime.Now;
                            AMSTransactionsDBHelper.SaveAMSTransaction(amsMaster);
                            AMSTransactionsDBHelper.SaveAMSTransaction(new AMSTransactions()
                            {
                                TxnId = subMerchantReq.MasterTransactionId,
                                TransactionTypeId = 999,
                                Amount = (-1) * amsMaster.Amount,
                                CRDRType = 0.0m,
                                MDRCalcValue = 0.0m,
                                ConvFees = 0.0m,
                                Tips = 0.0m,
                                AcqFees = 0.0m,
                                NetAmount = amsMaster.NetAmount * (-1),
                                CreateDateTime = DateTime.Now,
                                UpdateDateTime = DateTime.Now,
                                ConsumerAmount = 0,
                                MerchantRefID = amsMaster.MerchantRefID,
                                IsSettled = true,
                                IsWithdrawal = true,
                                IsSuspect = false,


                            });
                        }

                    }
                    else
                    {
                        if (subMerchantReq.IsSettled)
                            throw new SOLRANEXBusinessException(Common.Constants.MwServerConstants.TransactionAlreadySetteled);

                        else if (subMerchantReq.IsRefund)
                            throw new SOLRANEXBusinessException(Common.Constants.MwServerConstants.TransactionAlreadyRefunded);

                        else
                        {
                            var host = MWServer.Instance?.HostsFactory?.HostsList?.FirstOrDefault(x => x.HostID == hostId);
                            if (host != null)
                            {
                                // Only this job copies the host's message format and type onto the
                                // instance before the transfer, so its log carries the host
                                // settings.
                                MessageFormatId = (int)host.MessageFormat;
                                MessageTypeId = (int)host.MessageType;
                                var merchantData = MerchantDBHelper.GetMerchant(subMerchantReq.MerchantRefId, false);
                                if (merchantData != null && merchantData.IsMoMoPay && merchantData.MomoPayAccountId != null)
                                {
                                    var momopayAccData = MomoPayAccountDbHelper.GetMomoPayAccount(merchantData.MomoPayAccountId.GetValueOrDefault());
                                    if (momopayAccData.IsDelivery)
                                    {
                                        if (subMerchantReq.TransactionId != null)
                                        {
                                            var trans = TransactionDBHelper.GetTransaction(subMerchantReq.TransactionId.GetValueOrDefault());
                                            var masterTransaction = TransactionDBHelper.GetTransaction(subMerchantReq.MasterTransactionId);
                                            int fraction = CurrencyManagement.GetDecimalFraction(masterTransaction.CurrencyId);
                                            // The amount sent is the settlement row's own Amount,
                                            // not the sub transaction amount used by the
                                            // logistics-fee job; the payer message therefore shows
                                            // the same figure as both total and net.
                                            decimal amount = AmountConverter.ConvertFromPiaster(subMerchantReq.Amount, fraction);


                                            //********************* Process Call Back Request**********************************/
                                            {
                                                // ******************* Create parameters for transfer to be send to host over background job
                                                var requestGuid = Guid.NewGuid();
                                                MOMOPayConfigurations MomoConfigration = new MOMOPayConfigurations()
                                                {
                                                    TransactionType = MOMOPayConstants.MOMOPayTransactionType.TransferBalance,
                                                    RequestReferenceId = requestGuid.ToString()
                                                };
                                                TransferReq requestModel = new TransferReq()
                                                {
                                                    amount = AmountConverter.ToString(amount),
                                                    currency = CacheManager.Instance.CurrencyList.FirstOrDefault(s => s.Id == masterTransaction.CurrencyId)?.Describtion,
                                                    externalId = trans.ID.ToString(),
                                                    payee = new Payer()
                                                    {
                                                        partyId = momopayAccData.MomoPayMobileNumber,
                                                        partyIdType = "MSISDN",
                                                    },
                                                    payeeNote = amount.ToString(),
                                                    payerMessage = String.Format("Transfer for transaction id {0} with total amount {1} and net amount {2}  original trx ID {3}  URN {4}", trans.ID, amount, amount.ToString(), masterTransaction.ExternalReceiptNo, masterTransaction.URN)

                                                };
                                                // As in the other jobs, the payee note ends up
                                                // identical to the payer message.
                                                requestModel.payeeNote = requestModel.payerMessage;
                                                this.ExternalRequest = JsonConvert.SerializeObject(requestModel);
                                                var response = host.SendMessage(requestModel, MomoConfigration);

                                                // ************************ Analysis response and save model **************************** //
                                                this.ExternalResponse = JsonConvert.SerializeObject(response);
                                                MOMOPayExternalRes mOMOPayExternalRes = (MOMOPayExternalRes)response;

                                                // ********** make callback preparation to save and add to cash memory to wait for call back  *******
                                                if (mOMOPayExternalRes != null && mOMOPayExternalRes.ResponseCode == System.Net.HttpStatusCode.Accepted)
                                                {
                                                    // Besides the transfer amount the callback records
                                                    // both the delivery amount and the original
                                                    // transaction amount passed in from
                                                    // ExecuteOperation, under the DeliveryTransaction
                                                    // callback type.
                                                    var requestCallBack = new MomoPayCallBackRequest()
                                                    {
                                                        IdGuid = requestGuid,
                                                        CallBackType = (short)MoMoPayCallBackTypeEnum.DeliveryTransaction,
                                                        CallBackStatus = (short)MoMoPayCallBackStatusEnum.Pending,
                                                        MerchantRefId = subMerchantReq.MerchantRefId,
                                                        RequestStr = ExternalRequest,
                                                        TerminalNodeId = trans.TerminalNodeId,
                                                        MobileNumber = momopayAccData.MomoPayMobileNumber,
                                                        TransactionId = subMerchantReq.TransactionId,
                                                        HostRefId = host.HostRefId,
                                                        TransactionDeliveryAmount = subMerchantReq.Amount,
                                                        TransactionAmount = transactionamount,
                                                        MasterTransactionId = masterTransaction.ID,

                                                    };
                                                    MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(requestCallBack);
                                                    // The pending entry mirrors the saved record's
                                                    // amounts so the callback handler has them without
                                                    // reloading the record; it is due about five minutes
                                                    // from now.
                                                    MoMoPayCallBackManager.PendingRequests.TryAdd(requestGuid, new PendingRequest
                                                    {
                                                        RunTime = DateTime.Now.AddMinutes(5),
                                                        CallBackType = (short)MoMoPayCallBackTypeEnum.DeliveryTransaction,
                                                        MobileNumber = momopayAccData.MomoPayMobileNumber,
                                                        HostId = host.HostID,
                                                        TransactionId = trans.ID,
                                                        MerchantRefId = subMerchantReq.MerchantRefId,
                                                        TransactionDeliveryAmount = subMerchantReq.Amount,
                                                        TransactionAmount = transactionamount,
                                                        MasterTransactionId = masterTransaction.ID
                                                    });
                                                }
                                                else
                                                {
                                                    // A reply other than 202 Accepted is converted into
                                                    // a business exception and caught below.
                                                    throw new SOLRANEXBusinessException(MwServerConstants.ErrorResponseCode);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Still inside the DeliveryOriginalId check, so this log entry is written only
                    // when a delivery row was processed.
                    subMerchantReq.ServiceName = "TransferDeliveryAmount";
                    SaveCommunicationLogsAndExceptionLogs(FillDeliveryOrCommissionCommunicationLogObj(subMerchantReq), out currCommunicationLog);
                }

            }
            catch (Exception ex)
            {
                ListExceptionDetails.Add(new ExceptionDetails(ex));

                SaveCommunicationLogsAndExceptionLogs(FillDeliveryOrCommissionCommunicationLogObj(subMerchantReq), out currCommunicationLog);
            }
        }
        /// <summary>
        /// Queued Hangfire job that sends the commission portion to the commission merchant's MoMo
        /// account, using the row named by CommissionOriginalId and gated on the account's
        /// IsCommission flag. Its amount is the sub transaction amount minus the MDR value of the
        /// master transaction's AMS row; zero amounts are settled locally as in the other jobs.
        /// </summary>
        public void TransferCommissionAmount(MomoPaySettelmentAfterDelivery childMerchantReq, int hostId)
        {
            var subMerchantReq = new MomoPaySettelmentAfterDelivery();
            try
            {
                if (childMerchantReq.CommissionOriginalId != null)
                {
                    subMerchantReq = MomoPaySettelmentAfterDeliveryDbHelper.GetById(childMerchantReq.CommissionOriginalId.Value);
                    this.InternalRequest = JsonConvert.SerializeObject(subMerchantReq);
                    // A zero commission row is closed locally and may complete the settlement of
                    // the master transaction, exactly as in the other two jobs.
                    if (subMerchantReq?.Amount == 0)
                    {
                        subMerchantReq.IsSettled = true;
                        MomoPaySettelmentAfterDeliveryDbHelper.SaveMomoPaySettelmentAfterDelivery(subMerchantReq);
                        bool isSettleAll = !MomoPaySettelmentAfterDeliveryDbHelper.GetAllMasterTransactionSubMerchantsData(subMerchantReq.MasterTransactionId).Where(x => !x.IsRefund).Any(x => x.IsSettled == false);
                        var amsMaster = AMSTransactionsDBHelper.GetAMSTransactionByTxnId(subMerchantReq.MasterTransactionId);
                        if (isSettleAll && !amsMaster.IsSettled)
                        {
                            amsMaster.IsSettled = true;
                            AMSTransactionsDBHelper.SaveAMSTransaction(amsMaster);

                            AMSTransactionsDBHelper.SaveAMSTransaction(new AMSTransactions()
                            {
                                TxnId = amsMaster.TxnId,
                                TransactionTypeId = 999,
                                Amount = (-1) * amsMaster.Amount,
                                CRDRType = 0.0m,
                                MDRCalcValue = 0.0m,
                                ConvFees = 0.0m,
                                Tips = 0.0m,
                                AcqFees = 0.0m,
                                NetAmount = amsMaster.NetAmount * (-1),
                                CreateDateTime = DateTime.Now,
                                UpdateDateTime = DateTime.Now,
                                ConsumerAmount = 0,
                                MerchantRefID = amsMaster.MerchantRefID,
                                IsSettled = true,
                                IsWithdrawal = true,
                                IsSuspect = false,


                            });
                        }

                    }
                    else
                    {
                        if (subMerchantReq.IsSettled)
                            throw new SOLRANEXBusinessException(Common.Constants.MwServerConstants.TransactionAlreadySetteled);

                        else if (subMerchantReq.IsRefund)
                            throw new SOLRANEXBusinessException(Common.Constants.MwServerConstants.TransactionAlreadyRefunded);

                        else
                        {
                            var host = MWServer.Instance?.HostsFactory?.HostsList?.FirstOrDefault(x => x.HostID == hostId);
                            if (host != null)
                            {
                                var merchantData = MerchantDBHelper.GetMerchant(subMerchantReq.MerchantRefId, false);
                                if (merchantData != null && merchantData.IsMoMoPay && merchantData.MomoPayAccountId != null)
                                {
                                    var momopayAccData = MomoPayAccountDbHelper.GetMomoPayAccount(merchantData.MomoPayAccountId.GetValueOrDefault());
                                    if (momopayAccData.IsCommission)
                                    {
                                        if (subMerchantReq.TransactionId != null)
                                        {
                                            var trans = TransactionDBHelper.GetTransaction(subMerchantReq.TransactionId.GetValueOrDefault());
                                            var masterTransaction = TransactionDBHelper.GetTransaction(subMerchantReq.MasterTransactionId);
                                            int fraction = CurrencyManagement.GetDecimalFraction(masterTransaction.CurrencyId);
                                            // The MDR value is read from the master transaction's
                                            // AMS row, not the sub transaction's.
                                            var ams = AMSTransactionsDBHelper.GetAMSTransactionByTxnId(subMerchantReq.MasterTransactionId);
                                            // The sent amount is the sub transaction amount less
                                            // that MDR value before conversion; for example 150000
                                            // with an MDR value of 2500 gives 147500 stored units.
                                            // A null sub transaction amount makes the result null.
                                            decimal amount = AmountConverter.ConvertFromPiaster(trans.Amount - ams.MDRCalcValue, fraction);


                                            //********************* Process Call Back Request**********************************/
                                            {

                                                // ******************* Create parameters for transfer to be send to host over background job
                                                var requestGuid = Guid.NewGuid();
                                                MOMOPayConfigurations MomoConfigration = new MOMOPayConfigurations()
                                                {
                                                    TransactionType = MOMOPayConstants.MOMOPayTransactionType.TransferBalance,
                                                    RequestReferenceId = requestGuid.ToString()
                                                };
                                                TransferReq requestModel = new TransferReq()
                                                {
                                                    amount = AmountConverter.ToString(amount),
                                                    currency = CacheManager.Instance.CurrencyList.FirstOrDefault(s => s.Id == masterTransaction.CurrencyId)?.Describtion,
                                                    externalId = trans.ID.ToString(),
                                                    payee = new Payer()
                                                    {
                                                        partyId = momopayAccData.MomoPayMobileNumber,
                                                        partyIdType = "MSISDN",
                                                    },
                                                    payeeNote = amount.ToString(),
                                                    payerMessage = String.Format("Transfer for transaction id {0} with total amount {1} and net amount {2}  original trx ID {3}  URN {4}", trans.ID, AmountConverter.ConvertFromPiaster(trans.Amount, fraction), amount.ToString(), masterTransaction.ExternalReceiptNo, masterTransaction.URN)

                                                };
                                                requestModel.payeeNote = requestModel.payerMessage;
                                                this.ExternalRequest = JsonConvert.SerializeObject(requestModel);
                                                var response = host.SendMessage(requestModel, MomoConfigration);

                                                // ************************ Analysis response and save model **************************** //
                                                this.ExternalResponse = JsonConvert.SerializeObject(response);
                                                MOMOPayExternalRes mOMOPayExternalRes = (MOMOPayExternalRes)response;

                                                // ********** make callback preparation to save and add to cash memory to wait for call back  *******
                                                if (mOMOPayExternalRes != null && mOMOPayExternalRes.ResponseCode == System.Net.HttpStatusCode.Accepted)
                                                {
                                                    // The callback stores the same difference as a long,
                                                    // e.g. 147500, through .Value, which throws if the
                                                    // amount was null; that exception is caught and
                                                    // logged below.
                                                    var requestCallBack = new MomoPayCallBackRequest()
                                                    {
                                                        IdGuid = requestGuid,
                                                        CallBackType = (short)MoMoPayCallBackTypeEnum.CommissionAmount,
                                                        CallBackStatus = (short)MoMoPayCallBackStatusEnum.Pending,
                                                        MerchantRefId = subMerchantReq.MerchantRefId,
                                                        RequestStr = ExternalRequest,
                                                        TerminalNodeId = trans.TerminalNodeId,
                                                        MobileNumber = momopayAccData.MomoPayMobileNumber,
                                                        TransactionId = subMerchantReq.TransactionId,
                                                        HostRefId = host.HostRefId,
                                                        TransactionAmount = (long)(trans.Amount - ams.MDRCalcValue).Value,
                                                        MasterTransactionId = masterTransaction.ID,

                                                    };
                                                    MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(requestCallBack);
                                                    // The pending entry uses the CommissionAmount type
                                                    // so the callback manager routes the later result to
                                                    // commission handling.
                                                    MoMoPayCallBackManager.PendingRequests.TryAdd(requestGuid, new PendingRequest
                                                    {
                                                        RunTime = DateTime.Now.AddMinutes(5),
                                                        CallBackType = (short)MoMoPayCallBackTypeEnum.CommissionAmount,
                                                        MobileNumber = momopayAccData.MomoPayMobileNumber,
                                                        HostId = host.HostID,
                                                        TransactionId = trans.ID,
                                                        MerchantRefId = subMerchantReq.MerchantRefId,
                                                        TransactionAmount = (long)(trans.Amount - ams.MDRCalcValue).Value,
                                                        MasterTransactionId = masterTransaction.ID
                                                    });
                                                }
                                                else
                                                {
                                                    // Any non-Accepted reply becomes a business
                                                    // exception, logged by the catch below.
                                                    throw new SOLRANEXBusinessException(MwServerConstants.ErrorResponseCode);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Logged whether or not a commission row was linked; with none, the log is built
                // from the empty row created at the top.
                subMerchantReq.ServiceName = "TransferCommissionAmount";
                SaveCommunicationLogsAndExceptionLogs(FillDeliveryOrCommissionCommunicationLogObj(subMerchantReq), out currCommunicationLog);

            }
            catch (Exception ex)
            {
                // Errors are recorded and swallowed, so the Hangfire job finishes normally even
                // when the transfer was not sent.
                ListExceptionDetails.Add(new ExceptionDetails(ex));

                SaveCommunicationLogsAndExceptionLogs(FillDeliveryOrCommissionCommunicationLogObj(subMerchantReq), out currCommunicationLog);
            }
        }



        /// <summary>
        /// Builds the log entry for ExecuteOperation from the request: merchant from the in-memory
        /// cache, that merchant's default terminal, and the request's transaction id as the log's
        /// transaction reference.
        /// </summary>
        public override CommunicationLog FillCommunicationLogObj(T request)
        {
            var transaction = TransactionDBHelper.GetTransaction(request.TransactionId);

            // The merchant comes from the cache rather than the database, matched on the request's
            // MerchantRefId.
            var merchant = CacheManager.Instance.MerchantList.FirstOrDefault(x =>
                                                                                             x.MerchantRefId ==
                                                                                             request.MerchantRefId);
            // The terminal node id in the log is the merchant's default terminal, not the terminal
            // the transaction used.
            Terminal terminal = TerminalDBHelper.GetOneDefaultTerminalByMerchantRefId(merchant.MerchantRefId);
            // RequestDateTime is the current local time as a string in the current culture's
            // format, so it marks when the log was built, not when the request arrived.
            var communicationLog = new CommunicationLog
            {
                RequestDateTime = System.DateTime.Now.ToString(),
                MerchantRefId = merchant?.MerchantRefId,
                TerminalNodeId = terminal?.NodeId,
                TransactionLogId = request.TransactionId
            };

            return communicationLog;
        }

        /// <summary>
        /// Builds the log entry for the three transfer jobs from a settlement row, reading the
        /// merchant from the database and copying the ServiceName that each job sets just before
        /// logging.
        /// </summary>
        private CommunicationLog FillDeliveryOrCommissionCommunicationLogObj(MomoPaySettelmentAfterDelivery subMerchantReq)
        {
            // The merchant is read fresh from the database by the row's MerchantRefId, since the
            // jobs run outside this instance's original context.
            var mercahnt = MerchantDBHelper.GetMerchant(subMerchantReq.MerchantRefId, false);


            Terminal terminal = TerminalDBHelper.GetOneDefaultTerminalByMerchantRefId(mercahnt.MerchantRefId);
            // TransactionLogId is the settlement row's sub transaction id, which may be null;
            // ServiceName tells the three transfer jobs apart in the log.
            var communicationLog = new CommunicationLog
            {
                RequestDateTime = System.DateTime.Now.ToString(),
                MerchantRefId = mercahnt?.MerchantRefId,
                TerminalNodeId = terminal?.NodeId,
                TransactionLogId = subMerchantReq.TransactionId,
                ServiceName = subMerchantReq.ServiceName,


            };
            return communicationLog;
        }
    }
}
