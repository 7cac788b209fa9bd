/*
 * Re-checks the outcome of a MoMoPay transfer from a merchant whose stored callback is marked for
 * a re-run, then settles the result. ExecuteOperation loads the callback by reference id and asks
 * the matching host for the transfer status. On a SUCCESSFUL answer it records a refund
 * transaction, updates shadow balances through StoreAMSTransaction and links the refund to its
 * delivery settlement through FillRefundRequest. Definite failures close the callback, while
 * unclear answers queue another re-run; merchants with a notify URL are told the result in each
 * case. After a success, or when no host matches, the master transaction is refunded once its
 * refund settlement rows add up to the original ones.
 */
using System;
using Common.Message.MoMoPayManagement;
using SOLRANEX.HostsCommunicatorEngine;
using System.Linq;
using Common.DbPropertyLayer;
using Common.Constants;
using System.Net;
using Common.Exceptions;
using System.Collections.Generic;
using Common.Message.Framework.core;
using Common.Message.IntegrationMessages;
using Common.Message.IntegrationMessages.MOMOPay;
using SOLRANEX.DBHelper;
using Common.Message.BalanceManagement;
using System.Transactions;
using Newtonsoft.Json;
using SOLRANEX.Security;
using Framework.Manager;
using Transaction = Common.DbPropertyLayer.Transaction;

namespace Framework.Core
{
    /// <summary>
    /// The generic constraints require parameterless constructors because the response is created
    /// with new R() and the request must derive from ChkTransferFromMerchantReq.
    /// </summary>
    public class ChkTransferFromMerchantService<T, R> : SOLRANEXOperationBase<T, R>
         where T : ChkTransferFromMerchantReq, new()
         where R : ChkTransferFromMerchantRes, new()
    {

        /// <summary>
        /// Receives the id written by SaveCommunicationLogsAndExceptionLogs through its out
        /// parameter; it is assigned on every logged path but not read in this class.
        /// </summary>
        private long currCommunicationLog;

        /// <summary>
        /// Assigned by ExecuteOperation from the server host list using the callback's HostRefId,
        /// and passed to StoreTransaction so refund rows carry that host id; it is null when no
        /// host matches.
        /// </summary>
        public HostsCommunicator host { get; set; } 

        /// <summary>
        /// Only a callback whose type is ChkTransferFromMerchantToMomoPay and whose status is
        /// ReRunAgainRequired is processed. For anything else, including a missing record, the
        /// empty response is returned without logging. The success path falls through to the
        /// master-settlement check, while both non-success paths return early.
        /// </summary>
        public override R ExecuteOperation(T requestParameter)
        {
            R response = new R();
            try
            {
                // Serialized first so the catch block can log the request even when the callback
                // lookup throws.
                InternalRequest = JsonConvert.SerializeObject(requestParameter);
               var callBackRequest = MomoPayCallBackRequestDBHelper.GetMomoPayCallBackRequest(requestParameter.ReferenceId);
                if (callBackRequest != null && callBackRequest.CallBackType == (short)MoMoPayCallBackManager.CallBackReqType.ChkTransferFromMerchantToMomoPay
                    && callBackRequest.CallBackStatus == (short)MoMoPayCallBackManager.CallBackReqStatus.ReRunAgainRequired)
                {
                    // A callback whose HostRefId matches no configured host skips the status query
                    // and goes straight to the master-settlement check further down.
                    host = MWServer.Instance.HostsFactory.HostsList.FirstOrDefault(x => x.HostRefId == callBackRequest.HostRefId);
                    if (host != null)
                    {
                        MessageFormatId = (int)host.MessageFormat;
                        MessageTypeId = (int)host.MessageType;
                        // The status query is described only by this configuration: the
                        // transaction type selects the check-transfer request and
                        // RequestReferenceId carries the callback reference; SendMessage receives
                        // no message body.
                        var additionalConfig = new MOMOPayConfigurations
                        {
                            TransactionType = (Common.Constants.MOMOPayConstants.MOMOPayTransactionType)MOMOPayConstants.MOMOPayTransactionType.ChkTransferFromMerchantReq,
                            RequestReferenceId = requestParameter.ReferenceId.ToString(),

                        };
                        ExternalRequest = JsonConvert.SerializeObject(additionalConfig);
                        // Loaded before the query because the definite-failure branch updates its
                        // Status; the success and re-run paths do not use it.
                        var deliverySettlement = MomoPayTransferAfterDeliveryStatusDbHelper.GetByTxnId(requestParameter.TransactionId);

                        var statusSettlement = host.SendMessage(null, additionalConfig);
                        ExternalResponse = JsonConvert.SerializeObject(statusSettlement);
                        MOMOPayExternalRes extRes = null;
                        GetTransferStatusRes status = null;
                        // The host result is cast to MOMOPayExternalRes, so a result of another
                        // type throws and reaches the catch. Its ResponseStr is parsed only when
                        // non-blank, leaving status null for an empty body.
                        if (statusSettlement != null)
                        {
                            extRes = (MOMOPayExternalRes)statusSettlement;
                            if (extRes != null && !string.IsNullOrWhiteSpace(extRes.ResponseStr))
                            {
                                status = JsonConvert.DeserializeObject<GetTransferStatusRes>(extRes.ResponseStr);
                            }
                        }
                        // Refund-detail record built from the stored callback amounts, with Stage
                        // fixed at 7; the branch below sets Status.
                        MomoPayRefundTxnDetails momopayRequest = new MomoPayRefundTxnDetails()
                        {
                            DateTime = DateTime.Now,
                            MasterTransactionId = callBackRequest.MasterTransactionId,
                            MerchantRefId = (long)callBackRequest.MerchantRefId.GetValueOrDefault(),
                            TerminalNodeId = callBackRequest.TerminalNodeId.GetValueOrDefault(),
                            Stage = 7,
                            TransactionAmount = callBackRequest.TransactionAmount,
                            TransactionDeliveryAmount = callBackRequest.TransactionDeliveryAmount,
                            TransactionLogisticFees = callBackRequest.TransactionLogisticFees,
                            TransactionId = callBackRequest.TransactionId
                        };

                        // Missing nullable ids on the callback become 0 before the merchant,
                        // terminal and original transaction are read.
                        var merchant = MerchantDBHelper.GetMerchant((long)callBackRequest.MerchantRefId.GetValueOrDefault(), false);
                        var terminal = TerminalDBHelper.GetTerminal(Convert.ToInt32(callBackRequest.TerminalNodeId));
                        TransactionData transaction = TransactionDBHelper.GetTransaction(callBackRequest.TransactionId.GetValueOrDefault());
                        // The currency is looked up in the cached list by the transaction's
                        // CurrencyId and is used only for the Currency text of merchant
                        // notifications.
                        var currency = CacheManager.Instance.CurrencyList.FirstOrDefault(s =>
                        s.Id == (transaction.CurrencyId == null ? (int?)null : (int)transaction.CurrencyId));

                        // When false, no notification is sent and the transaction's Reported value
                        // is neither changed nor saved in any branch.
                        bool sendMsgToMerchant = !string.IsNullOrWhiteSpace(merchant.NotifyURL);

                        // reportedCountMax never changes, so each later Reported assignment takes
                        // the larger of the notification result and NotReported.
                        int reportedVal = (int)Reported2StatusEnum.NotReported;
                        int reportedCountMax = (int)Reported2StatusEnum.NotReported;

                        // Success needs HTTP 200 from the host and a parsed status of exactly
                        // "SUCCESSFUL", compared case-sensitively; every other combination goes to
                        // the else branch.
                        if (statusSettlement!=null && extRes!=null && extRes.ResponseStr!=null  && extRes.ResponseCode == HttpStatusCode.OK && extRes!=null && status!=null && status.status == "SUCCESSFUL")
                        {
                            momopayRequest.Status = (int)MOMOPayConstants.MOMOPayStatus.Success;
                            // The refund details and the callback are saved as succeeded before
                            // the refund transaction is created, so an exception later in this
                            // branch leaves the callback outside the ReRunAgainRequired filter
                            // above.
                            MomoPayRefundTxnDetailsDbHelper.SaveMomoPayRefundTxnDetails(momopayRequest);
                            callBackRequest.CallBackStatus = (short)MoMoPayCallBackManager.CallBackReqStatus.OperationSuccess;
                            callBackRequest.ResponseStr = extRes.ResponseStr;
                            MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(callBackRequest);
                            // The refund covers TransactionAmount plus TransactionDeliveryAmount,
                            // without logistic fees: 1000 + 200 with fees of 50 refunds 1200,
                            // while the notification below reports 1250. Currency comes from the
                            // original transaction and the URN from MerchantReference.
                            var refundTransaction = StoreTransaction(merchant, terminal, callBackRequest.TransactionAmount + callBackRequest.TransactionDeliveryAmount.GetValueOrDefault(), transaction.CurrencyId.GetValueOrDefault(), callBackRequest.MerchantReference, host);
                            // The refund row's own Amount is passed both as the long amount and as
                            // the decimal net amount.
                            StoreAMSTransaction(merchant, terminal, refundTransaction, Convert.ToInt64(refundTransaction.Amount.GetValueOrDefault()), refundTransaction.Amount.GetValueOrDefault());
                            // Runs after StoreTransaction because the new settlement row needs the
                            // refund transaction's ID.
                            FillRefundRequest(callBackRequest, refundTransaction);

                            if (sendMsgToMerchant)
                            {
                                if (!string.IsNullOrWhiteSpace(merchant.NotifyURL))
                                {

                                    reportedVal = (int)Reported2StatusEnum.Merchant;
                                    // A stored secret key is decrypted with RC4DataEncryption; a
                                    // merchant without one gets the shared TerminalSecretKey
                                    // constant.
                                    string secretKey = !string.IsNullOrWhiteSpace(merchant.NotifySecretKey) ? RC4DataEncryption.DecryptData(merchant.NotifySecretKey) : Common.Constants.MwServerConstants.TerminalSecretKey;

                                    // Times use the yyyyMMddHHmmss pattern and Math.Floor drops
                                    // any fraction from the merchant and terminal ids. The amount
                                    // sums transaction, delivery and logistic fees.
                                    NotifyPaymentReq msgToMerchant = new NotifyPaymentReq
                                    {
                                        MerchantId = Math.Floor(merchant.MerchantId).ToString(),
                                        TerminalId = Math.Floor(terminal.TerminalId).ToString(),
                                        DateTimeLocalTrxn = DateTime.Now.ToString("yyyyMMddHHmmss"),
                                        AuthorizationDateTime = transaction.Date.GetValueOrDefault().ToString("yyyyMMddHHmmss"),
                                        Message = "Approved",
                                        PaidThrough = TransactionChannel.PartnerIntegration.ToString(),
                                        SystemReference = transaction.ID.ToString(),
                                        Amount = (callBackRequest.TransactionAmount + callBackRequest.TransactionDeliveryAmount + callBackRequest.TransactionLogisticFees).ToString(),
                                        Tip = transaction.TipAmount.GetValueOrDefault().ToString(),
                                        Currency = currency.Describtion.ToString(),
                                        Status = "Success",
                                        ActionCode = MiGSConstants.SuccessActionCode,
                                        ReferenceId = requestParameter.ReferenceId.ToString(),
                                        MomoRefundStatus = MOMOPayConstants.MomoRefundStatus.Success
                                    };
                                    // The value returned by Notifiy replaces the Merchant value
                                    // set above, so Reported records the delivery result rather
                                    // than only the attempt.
                                    reportedVal = SendNotificationToMerchant.Notifiy(msgToMerchant, merchant.NotifyURL, secretKey, merchant.MerchantRefId, terminal.NodeId, false);
                                }

                                transaction.Reported = reportedVal >= reportedCountMax ? reportedVal : reportedCountMax;
                                TransactionDBHelper.SaveTransaction(transaction);
                            }

                        }
                        else
                        {
                            // Every case here is a non-success. The details status becomes
                            // Exception and IsProcessing is cleared, so the callback saved in
                            // either sub-branch is no longer marked as processing.
                            momopayRequest.Status = (int)MOMOPayConstants.MOMOPayStatus.Exception;
                            callBackRequest.ResponseStr = extRes?.ResponseStr;
                            callBackRequest.IsProcessing = false;

                            // Definite failures are HTTP 500, 400 or 404, or HTTP 200 with status
                            // "FAILED". A null host result, any other HTTP code, or a 200 with any
                            // other status text falls to the re-run branch.
                            if (statusSettlement!=null && extRes!=null &&(extRes.ResponseCode == HttpStatusCode.InternalServerError || extRes.ResponseCode == HttpStatusCode.BadRequest || extRes.ResponseCode == HttpStatusCode.NotFound || (extRes.ResponseCode == HttpStatusCode.OK && status?.status == "FAILED")))
                            {
                                callBackRequest.CallBackStatus = (short)MoMoPayCallBackManager.CallBackReqStatus.OperationFail;
                                MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(callBackRequest);
                                // Removing the reference from the in-memory pending requests stops
                                // further retries for it; TryRemove does nothing when the key is
                                // absent.
                                MoMoPayCallBackManager.PendingRequests.TryRemove(requestParameter.ReferenceId, out PendingRequest inqTxnRequest);
                                // The after-delivery record loaded before the query is marked
                                // CheckTransferStatusError and saved.
                                deliverySettlement.Status = MomoPayTransferAfterDeliveryStatusEum.CheckTransferStatusError;
                                MomoPayTransferAfterDeliveryStatusDbHelper.SaveMomoPayTransfetAfterDeliveryStatus(deliverySettlement);


                                if (sendMsgToMerchant)
                                {
                                    if (!string.IsNullOrWhiteSpace(merchant.NotifyURL))
                                    {
                                        reportedVal = (int)Reported2StatusEnum.Merchant;
                                        string secretKey = !string.IsNullOrWhiteSpace(merchant.NotifySecretKey) ? RC4DataEncryption.DecryptData(merchant.NotifySecretKey) : Common.Constants.MwServerConstants.TerminalSecretKey;

                                        // Reports a failure with ActionCode set to the raw status
                                        // text, which is null when the body was not parsed, and
                                        // MomoRefundStatus PendingRefund.
                                        NotifyPaymentReq msgToMerchant = new NotifyPaymentReq
                                        {
                                            MerchantId = Math.Floor(merchant.MerchantId).ToString(),
                                            TerminalId = Math.Floor(terminal.TerminalId).ToString(),
                                            DateTimeLocalTrxn = DateTime.Now.ToString("yyyyMMddHHmmss"),
                                            AuthorizationDateTime = transaction.Date.GetValueOrDefault().ToString("yyyyMMddHHmmss"),
                                            Message = "Failed",
                                            PaidThrough = TransactionChannel.PartnerIntegration.ToString(),
                                            SystemReference = transaction.ID.ToString(),
                                            Amount = (callBackRequest.TransactionAmount + callBackRequest.TransactionDeliveryAmount + callBackRequest.TransactionLogisticFees).ToString(),
                                            Tip = transaction.TipAmount.GetValueOrDefault().ToString(),
                                            Currency = currency.Describtion.ToString(),

                                            Status = "Failed",
                                            ActionCode = status?.status,
                                            ReferenceId = requestParameter.ReferenceId.ToString(),
                                            MomoRefundStatus = MOMOPayConstants.MomoRefundStatus.PendingRefund
                                        };
                                        reportedVal = SendNotificationToMerchant.Notifiy(msgToMerchant, merchant.NotifyURL, secretKey, merchant.MerchantRefId, terminal.NodeId,false);

                                    }
                                    transaction.Reported = reportedVal >= reportedCountMax ? reportedVal : reportedCountMax;
                                    TransactionDBHelper.SaveTransaction(transaction);

                                }


                            }
                            else
                            {
                                // The status goes back to ReRunAgainRequired and is saved before
                                // ToReRunAgain queues the reference, so the next run passes the
                                // filter at the top of this method.
                                callBackRequest.CallBackStatus = (short)MoMoPayCallBackManager.CallBackReqStatus.ReRunAgainRequired;
                                MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(callBackRequest);
                                MoMoPayCallBackManager.ToReRunAgain(requestParameter.ReferenceId,(Int16)MoMoPayCallBackManager.CallBackReqType.ChkTransferFromMerchantToMomoPay);

                                if (sendMsgToMerchant)
                                {

                                    if (!string.IsNullOrWhiteSpace(merchant.NotifyURL))
                                    {

                                        reportedVal = (int)Reported2StatusEnum.Merchant;
                                        string secretKey = !string.IsNullOrWhiteSpace(merchant.NotifySecretKey) ? RC4DataEncryption.DecryptData(merchant.NotifySecretKey) : Common.Constants.MwServerConstants.TerminalSecretKey;

                                        // Same failure notice as the definite-failure branch,
                                        // except that MomoRefundStatus is Failed instead of
                                        // PendingRefund.
                                        NotifyPaymentReq msgToMerchant = new NotifyPaymentReq
                                        {
                                            MerchantId = Math.Floor(merchant.MerchantId).ToString(),
                                            TerminalId = Math.Floor(terminal.TerminalId).ToString(),
                                            DateTimeLocalTrxn = DateTime.Now.ToString("yyyyMMddHHmmss"),
                                            AuthorizationDateTime = transaction.Date.GetValueOrDefault().ToString("yyyyMMddHHmmss"),
                                            Message = "Failed",
                                            PaidThrough = TransactionChannel.PartnerIntegration.ToString(),
                                            SystemReference = transaction.ID.ToString(),
                                            Amount = (callBackRequest.TransactionAmount + callBackRequest.TransactionDeliveryAmount + callBackRequest.TransactionLogisticFees).ToString(),
                                            Tip = transaction.TipAmount.GetValueOrDefault().ToString(),
                                            Currency = currency.Describtion.ToString(),

                                            Status = "Failed",
                                            ActionCode = status?.status,
                                            ReferenceId = requestParameter.ReferenceId.ToString(),
                                            MomoRefundStatus = MOMOPayConstants.MomoRefundStatus.Failed
                                        };
                                        reportedVal = SendNotificationToMerchant.Notifiy(msgToMerchant, merchant.NotifyURL, secretKey, merchant.MerchantRefId, terminal.NodeId,false);

                                    }
                                    transaction.Reported = reportedVal >= reportedCountMax ? reportedVal : reportedCountMax;
                                    TransactionDBHelper.SaveTransaction(transaction);

                                } 
                            }
                            ((Framework.Definitions.Transform.TransformResponseBase)response).Success = (Framework.Definitions.SuccessEnum)Common.Constants.CommunicationConstants.CommunicationSuccess;
                            // Both non-success branches set Success to CommunicationSuccess, write
                            // the communication log and return here, skipping the
                            // master-settlement check.
                            InternalResponse = JsonConvert.SerializeObject(response);
                            var comm = FillCommunicationLogObj(requestParameter);
                            SaveCommunicationLogsAndExceptionLogs(comm, out currCommunicationLog);
                            return response;
                        }
                    }
                    // Reached after a success or when no host matched. Settlement rows of the
                    // master transaction are split into originals, which have DeliveryOriginalId
                    // set, and refunds, which have OriginalId set.
                    var settlementData = MomoPaySettelmentAfterDeliveryDbHelper.GetAllMasterTransactionSubMerchantsData(callBackRequest.MasterTransactionId.GetValueOrDefault());
                    if (settlementData?.Any() == true)
                    {
                        // A row can fall in both lists, because FillRefundRequest copies
                        // DeliveryOriginalId into each refund row it writes.
                        var deliveryOriginal = settlementData.Where(x => x.DeliveryOriginalId != null).ToList();
                        var deliveryRefund = settlementData.Where(x => x.OriginalId != null).ToList();
                        // Equal sums trigger a refund of the whole master transaction: originals
                        // of 300 and 200 against refunds of 300 and 200 give 500 on both sides.
                        // Rows with neither id count toward neither sum, so if no row has either
                        // id both sums are 0 and the refund still runs.
                        if (deliveryOriginal.Sum(x => x.Amount) == deliveryRefund.Sum(x => x.Amount))
                        {
                            var originalTxn = TransactionDBHelper.GetTransaction(callBackRequest.MasterTransactionId.GetValueOrDefault());
                            var originalTxnMerchant = MerchantDBHelper.GetMerchant((long)originalTxn.MerchantRefId.GetValueOrDefault(), false);
                            var originalTxnTerminal = TerminalDBHelper.GetTerminal(originalTxn.TerminalNodeId.GetValueOrDefault());
                            // The master amount goes through Convert.ToInt64, which rounds to the
                            // nearest whole number with ties to even (12.5 becomes 12).
                            // StoreAMSTransaction still receives the unrounded decimal as its net
                            // amount.
                            var refundTransaction = StoreTransaction(originalTxnMerchant, originalTxnTerminal, Convert.ToInt64(originalTxn.Amount.GetValueOrDefault()), originalTxn.CurrencyId.GetValueOrDefault(), originalTxn.URN, host);
                            StoreAMSTransaction(originalTxnMerchant, originalTxnTerminal, refundTransaction, Convert.ToInt64(refundTransaction.Amount.GetValueOrDefault()), originalTxn.Amount.GetValueOrDefault());
                        }
                    }
                    // Logged only after the master check, so an exception there is logged once, by
                    // the catch block.
                    InternalResponse = JsonConvert.SerializeObject(response);
                    var extcomm = FillCommunicationLogObj(requestParameter);
                    SaveCommunicationLogsAndExceptionLogs(extcomm, out currCommunicationLog);
                }
                return response;
            }
            catch (Exception ex)
            {
                // The exception is added to the base-class list, logged with whatever response
                // state exists, and rethrown. Saves made before the throw stay in place.
                ListExceptionDetails.Add(new ExceptionDetails(ex,null));
                InternalResponse = JsonConvert.SerializeObject(response);
                var comm = FillCommunicationLogObj(requestParameter);
                SaveCommunicationLogsAndExceptionLogs(comm, out currCommunicationLog);
                throw;
            }
        }

        /// <summary>
        /// Looks up the settlement row of the callback's TransactionId and does nothing when none
        /// exists. Otherwise it writes a refund row that points OriginalId at that row and
        /// TransactionId at the new refund, copying the merchant, terminal, master and
        /// original-link ids. Amount holds TransactionAmount alone, with the delivery and logistic
        /// amounts stored in their own fields.
        /// </summary>
        private void FillRefundRequest(MomoPayCallBackRequest callBackRequest, Transaction refundTransaction)
        {
            var originalDelSettlement = MomoPaySettelmentAfterDeliveryDbHelper.GetByTxnIdAndMerchantRefId(callBackRequest.TransactionId.GetValueOrDefault());
            if (originalDelSettlement != null)
            {
                var refundDelSettlement = new MomoPaySettelmentAfterDelivery
                {
                    MerchantRefId = originalDelSettlement.MerchantRefId,
                    TerminalNodeId = originalDelSettlement.TerminalNodeId,
                    TransactionId = refundTransaction.ID,
                    MasterTransactionId = originalDelSettlement.MasterTransactionId,
                    DeliveryOriginalId = originalDelSettlement.DeliveryOriginalId,
                    LogisticFeesOriginalId = originalDelSettlement.LogisticFeesOriginalId,
                    CommissionOriginalId = originalDelSettlement.CommissionOriginalId,
                    IsRefund = true,
                    OriginalId = originalDelSettlement.Id,
                    Amount = callBackRequest.TransactionAmount
                };
                // Missing delivery or logistic amounts are stored as 0.
                refundDelSettlement.DeliveryAmount = (long)callBackRequest.TransactionDeliveryAmount.GetValueOrDefault();
                refundDelSettlement.LogisticFeesAmount = (long)callBackRequest.TransactionLogisticFees.GetValueOrDefault();
                MomoPaySettelmentAfterDeliveryDbHelper.SaveMomoPaySettelmentAfterDelivery(refundDelSettlement);
            }


        }

        /// <summary>
        /// Creates and saves a successful refund transaction inside a transaction scope, then
        /// notifies the merchant and its aggregator and saves the Reported result on the same row.
        /// </summary>
        private Transaction StoreTransaction(Merchant merchant, Terminal terminal, long amountTxn, int currencyCode, string merchantReference, HostsCommunicator host)
        {
            var environmentName = Common.Constants.Resources.SOLRANEX_App_GlobalResources.EnvironmentName;
            // In the Development environment the date comes from GetDateTimeZone for the
            // merchant's bank; otherwise, including when no environment name is set, it is the
            // server's local time.
            var requestDate = environmentName != null && environmentName == EnvironmentName.Development.ToString()
                                            ? GetDateTimeZone(null, merchant.BankId) : DateTime.Now;
            long trxnId = 0;
            Transaction txn = null;
            // The scope is completed only at the end, so an exception anywhere here, including
            // during notification, disposes it uncompleted. That rolls back database work enlisted
            // in it, but notifications already sent stay sent.
            var txnScope = new TransactionScope(TransactionScopeOption.Required, new TransactionOptions { IsolationLevel = System.Transactions.IsolationLevel.ReadCommitted });
            try
            {
                txn = new Transaction();
                txn.Date = requestDate;

                txn.Amount = Convert.ToDecimal(amountTxn);
                txn.MerchantId = merchant.MerchantId;
                txn.MerchantRefId = merchant.MerchantRefId;
                txn.TerminalId = terminal.TerminalId;
                txn.TerminalNodeId = terminal.NodeId;
                txn.CurrencyId = (short)currencyCode;
                // The refund is recorded as approved, using the numeric form of the success action
                // code.
                txn.ResponseCode = Convert.ToInt32(MiGSConstants.SuccessActionCode);
                txn.TxnTypeId = (int)TransactionType.Refund;
                txn.MerchantName = merchant.MerchantName;
                txn.AggregatorId = merchant.AggregatorId;
                txn.IsRefund = true;
                // With a null host the new transaction keeps its default HostRefId.
                txn.HostRefId = host != null ? host.HostRefId : txn.HostRefId;
                txn.URN = merchantReference;
                // CardNo holds the mobile number of the merchant's MoMoPay account; a merchant
                // without an account id looks up 0, and a missing account leaves CardNo null.
                var account= MomoPayAccountDbHelper.GetMomoPayAccount(merchant.MomoPayAccountId.GetValueOrDefault());
                txn.CardNo = account?.MomoPayMobileNumber;
                // The first save returns the new ID, which the notifications use as
                // SystemReference and the second save uses to update the same row.
                trxnId = TransactionDBHelper.SaveTransaction(txn);
                txn.ID = trxnId;

                // FetchMerchantChannel supplies separate notify URLs and keys for the merchant and
                // its aggregator; either URL being non-blank triggers notification.
                var fetchMerchantResp = new FetchMerchantChannel().ExecuteOperation(new Common.Message.Framework.core.FetchMerchantChannelReq() { Merchant = merchant });

                bool sendMsgToMerchant = !string.IsNullOrWhiteSpace(fetchMerchantResp.NotifyURL) || !string.IsNullOrWhiteSpace(fetchMerchantResp.AggNotifyURL);

                int reportedVal = (int)Reported2StatusEnum.NotReported;
                int reportedVal2 = (int)Reported2StatusEnum.NotReported;

                if (sendMsgToMerchant)
                {

                    if (!string.IsNullOrWhiteSpace(fetchMerchantResp.NotifyURL))
                    {

                        reportedVal = (int)Reported2StatusEnum.Merchant;
                        string secretKey = !string.IsNullOrWhiteSpace(fetchMerchantResp.NotifySecretKey) ? RC4DataEncryption.DecryptData(fetchMerchantResp.NotifySecretKey) : Common.Constants.MwServerConstants.TerminalSecretKey;

                        // Unlike the callback notices, Currency here is the numeric currency code
                        // and PaidThrough is BackOffice.
                        NotifyPaymentReq msgToMerchant = new NotifyPaymentReq
                        {
                            MerchantId = Math.Floor(merchant.MerchantId).ToString(),
                            TerminalId = Math.Floor(terminal.TerminalId).ToString(),
                            DateTimeLocalTrxn = DateTime.Now.ToString("yyyyMMddHHmmss"),
                            AuthorizationDateTime = txn.Date.GetValueOrDefault().ToString("yyyyMMddHHmmss"),
                            Message = "Approved",
                            PaidThrough = TransactionChannel.BackOffice.ToString(),
                            SystemReference = trxnId.ToString(),
                            Amount = amountTxn.ToString(),
                            Tip = txn.TipAmount.GetValueOrDefault().ToString(),
                            Currency = currencyCode.ToString(),

                            Status = "Success",
                            ActionCode = MiGSConstants.SuccessActionCode,

                        };
                        reportedVal = SendNotificationToMerchant.Notifiy(msgToMerchant, fetchMerchantResp.NotifyURL, secretKey, merchant.MerchantRefId, terminal.NodeId, false);
                    }
                    if (!string.IsNullOrWhiteSpace(fetchMerchantResp.AggNotifyURL))
                    {

                        reportedVal2 = (int)Reported2StatusEnum.Merchant;
                        // The aggregator URL and key overwrite the merchant fields on the fetched
                        // response; the merchant notice above has already been sent.
                        fetchMerchantResp.NotifyURL = fetchMerchantResp.AggNotifyURL;
                        fetchMerchantResp.NotifySecretKey = fetchMerchantResp.AggNotifySecretKey;
                        string secretKey = !string.IsNullOrWhiteSpace(fetchMerchantResp.NotifySecretKey) ? RC4DataEncryption.DecryptData(fetchMerchantResp.NotifySecretKey) : Common.Constants.MwServerConstants.TerminalSecretKey;

                        NotifyPaymentReq msgToMerchant = new NotifyPaymentReq
                        {
                            MerchantId = Math.Floor(merchant.MerchantId).ToString(),
                            TerminalId = Math.Floor(terminal.TerminalId).ToString(),
                            DateTimeLocalTrxn = DateTime.Now.ToString("yyyyMMddHHmmss"),
                            AuthorizationDateTime = txn.Date.GetValueOrDefault().ToString("yyyyMMddHHmmss"),
                            Message = "Approved",
                            PaidThrough = TransactionChannel.BackOffice.ToString(),
                            SystemReference = trxnId.ToString(),
                            Amount = amountTxn.ToString(),
                            Tip = txn.TipAmount.GetValueOrDefault().ToString(),
                            Currency = currencyCode.ToString(),

                            Status = "Success",
                            ActionCode = MiGSConstants.SuccessActionCode,

                        };
                        reportedVal2 = SendNotificationToMerchant.Notifiy(msgToMerchant, fetchMerchantResp.NotifyURL, secretKey, merchant.MerchantRefId, terminal.NodeId, false);
                    }
                    // Reported takes the larger of the two results, and the row is saved again.
                    // When neither URL is set there is no second save and Reported keeps its
                    // default.
                    txn.Reported = reportedVal >= reportedVal2 ? reportedVal : reportedVal2;
                    txn.ID = trxnId;
                    TransactionDBHelper.SaveTransaction(txn);
                }  
                txnScope.Complete();
            }

            finally { if (txnScope != null) txnScope.Dispose(); }
            return txn;
        }
        /// <summary>
        /// Updates shadow balances for a refund in two steps with MDRValue fixed at 0: a limit
        /// check, then a success update that sets the net amount.
        /// </summary>
        private void StoreAMSTransaction(Merchant merchant, Terminal terminal, Transaction transaction, long amount, decimal netAmount)
        {
            bool notAllowedForPts = false;
            // A missing or unparseable setting leaves the flag false. When true, the net amount is
            // floored, so 150.75 becomes 150, while TxnAmount keeps the unfloored long amount.
            bool.TryParse( SysConfigurationManager.GetConfParameterValue(Common.Constants.ConfParameterConstants.NotAllowedForPts, merchant.BankId), out notAllowedForPts);
            if (notAllowedForPts)
                netAmount = Math.Floor(netAmount);

            ValidateShadowBalance shadowBalanceProcess = new ValidateShadowBalance();

            var validateShadowBalanceReq = new ValidateShadowBalanceReq
            {
                CurrencyId = (int?)transaction.CurrencyId,
                CurrentMerchant = merchant,
                MDRValue = 0,
                TxnAmount = amount.ToString(),
                NetAmount = netAmount,
                TerminalId = terminal.TerminalId.ToString(),
                Transaction = transaction,
                TrxnId = transaction.ID,
                TxnTypeId = (int)Common.Constants.TransactionType.Refund
            };
            // Runs before the success update; if it throws, ShadowBalanceSuccess is not reached.
            shadowBalanceProcess.ShadowBalanceCheckLimit(validateShadowBalanceReq);

            // Identical to the first request except that IsSetNetAmount is true.
            var validateShadowBalanceReq2 = new ValidateShadowBalanceReq
            {
                CurrencyId = (int?)transaction.CurrencyId,
                CurrentMerchant = merchant,
                MDRValue = 0,
                TxnAmount = amount.ToString(),
                NetAmount = netAmount,
                TerminalId = terminal.TerminalId.ToString(),
                Transaction = transaction,
                TrxnId = transaction.ID,
                TxnTypeId = (int)Common.Constants.TransactionType.Refund,
                IsSetNetAmount = true
            };

            shadowBalanceProcess.ShadowBalanceSuccess(validateShadowBalanceReq2);

        }
    }
}
