/*
 * Polls the MoMoPay host for the status of a stored request-to-pay callback. When the host reports
 * it SUCCESSFUL, it records a purchase transaction, updates shadow balance and splits the payment
 * among sub-merchants. ExecuteOperation loads the callback record by request id and acts only on
 * RequestToPay records still InProgress. It asks the host for GetR2PStatus, then marks the record
 * Failed, schedules another rerun, or marks it Received with the new transaction id.
 * StoreTransaction writes the transaction row inside a TransactionScope and posts merchant and
 * aggregator notifications; CheckTxnStatus is queued as a Hangfire job when IsUseSignalR is true.
 * Message strings are logged encrypted at the end, except on the not-successful path, which saves
 * a communication log and returns early.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message;
using Common.Message.BalanceManagement;
using Common.Message.CubeMessages;
using Common.Message.Framework.core;
using Common.Message.IntegrationMessages;
using Common.Message.IntegrationMessages.MOMOPay;
using Common.Message.IntegrationMessages.PayInterface;
using Common.Message.MoMoPayManagement;
using Framework.Manager;
using Hangfire;
using Newtonsoft.Json;
using SOLRANEX.Adapters;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Security;
using SOLRANEX.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Transactions;
using Transaction = Common.DbPropertyLayer.Transaction;
using TransactionManager = Framework.Manager.TransactionManager;

namespace Framework.Core
{
    /// <summary>
    /// Generic operation bound to the MoMoPay check request-to-pay request and response types; both
    /// need parameterless constructors because ExecuteOperation builds the response with new R().
    /// </summary>
    public class MoMoPayCheckRequestToPay<T, R> : SOLRANEXOperationBase<T, R>
        where T : MoMoPayCheckRequestToPayReq, new()
        where R : MoMoPayCheckRequestToPayRes, new()
    {
        /// <summary>
        /// Id of the communication log written on the not-successful path; as an instance field its
        /// value carries over between calls on the same instance and is passed to the final
        /// LogCommunicationMessage call.
        /// </summary>
        private long currCommunicationLog = 0;

        /// <summary>
        /// Execute this method
        /// </summary>
        /// <param name="requestParameter"></param>
        /// <returns></returns>
        public override R ExecuteOperation(T requestParameter)
        {
            // No data is ever put into this response; every path returns this empty object, and it
            // is only serialized for the internal-response log.
            R response = new R();

            // The request Id is the key of the stored callback record; it is also the host
            // reference id, the PendingRequests key and the status-check OrderKey.
            MomoPayCallBackRequest momoPayCallBackRequest = MomoPayCallBackRequestDBHelper.GetMomoPayCallBackRequest(requestParameter.Id);

            // Serialized before the null check, so a missing record is logged as the JSON null.
            InternalRequest = JsonConvert.SerializeObject(momoPayCallBackRequest);

            // Only a RequestToPay record still InProgress is handled; a record already Failed or
            // Received, or of another type, falls through to the final logging without contacting
            // the host, so a rerun after completion does nothing.
            if (momoPayCallBackRequest != null
                && momoPayCallBackRequest.CallBackType == (int)MoMoPayCallBackType.RequestToPay
                && momoPayCallBackRequest.CallBackStatus == (int)MoMoPayCallBackStatus.InProgress
                )
            {
                // An unknown HostId giving a null host also skips all processing and goes straight
                // to the final logging.
                var momoPayHost = MWServer.Instance.HostsFactory.GetHost(requestParameter.HostId);

                if (momoPayHost != null)
                {
                    // This configuration is the whole outbound message: GetR2PStatus asks for the
                    // state of the request-to-pay whose reference id is the callback record id,
                    // with the API user and password taken from the request.
                    MOMOPayConfigurations _momoPayConfig = new MOMOPayConfigurations
                    {
                        TransactionType = MOMOPayConstants.MOMOPayTransactionType.GetR2PStatus,
                        RequestReferenceId = requestParameter.Id.ToString(),
                        MomoPayApiUser = requestParameter.MomoPayApiUser,
                        MomoPayApiPassword = requestParameter.MomoPayApiPassword
                    };

                    ExternalRequest = JsonConvert.SerializeObject(_momoPayConfig);

                    // SendMessage is given no internal message, only the configuration; the host
                    // result comes back as an ExternalResponseBase.
                    ExternalResponseBase getR2PStatusResObj = momoPayHost.SendMessage(null, _momoPayConfig);

                    ExternalResponse = JsonConvert.SerializeObject(getR2PStatusResObj);

                    MOMOPayExternalRes momoPayGetR2PStatusExternalRes = null;
                    GetR2PStatusRes momoPayGetR2PStatusRes = null;

                    // The body is deserialized only when there is a response with non-blank text;
                    // otherwise momoPayGetR2PStatusRes stays null and the check below treats the
                    // poll as not successful.
                    if (getR2PStatusResObj != null)
                    {
                        momoPayGetR2PStatusExternalRes = (MOMOPayExternalRes)getR2PStatusResObj;

                        if (momoPayGetR2PStatusExternalRes != null
                            && !(string.IsNullOrWhiteSpace(momoPayGetR2PStatusExternalRes.ResponseStr))
                            )
                        {
                            momoPayGetR2PStatusRes = JsonConvert.DeserializeObject<GetR2PStatusRes>(momoPayGetR2PStatusExternalRes.ResponseStr);
                        }
                    }

                    // Any missing piece, a non-200 HTTP code, or a status other than exactly
                    // "SUCCESSFUL" (case-sensitive) leads to the not-successful path; for example
                    // a 200 response with status "PENDING" lands here.
                    if (
                        getR2PStatusResObj == null
                        || momoPayGetR2PStatusExternalRes == null
                        || momoPayGetR2PStatusExternalRes.ResponseStr == null
                        || momoPayGetR2PStatusExternalRes.ResponseCode != HttpStatusCode.OK
                        || momoPayGetR2PStatusRes == null
                        || (momoPayGetR2PStatusRes.status != "SUCCESSFUL"))
                    {
                        // Cleared on every not-successful outcome, so the record is no longer
                        // flagged as processing whichever branch runs next.
                        momoPayCallBackRequest.IsProcessing = false;

                        // A 400, 404 or 500 from the host is treated as final: the record becomes
                        // Failed and is not rerun, regardless of the status in the body.
                        if (momoPayGetR2PStatusExternalRes != null
                            && (momoPayGetR2PStatusExternalRes.ResponseCode == HttpStatusCode.BadRequest
                                || momoPayGetR2PStatusExternalRes.ResponseCode == HttpStatusCode.NotFound
                                || momoPayGetR2PStatusExternalRes.ResponseCode == HttpStatusCode.InternalServerError
                               )
                           )
                        {
                            momoPayCallBackRequest.CallBackStatus = (int)MoMoPayCallBackStatus.Failed;
                            // Keeps the host's raw body text on the record before it is saved.
                            momoPayCallBackRequest.ResponseStr = momoPayGetR2PStatusExternalRes?.ResponseStr;

                            // Removing the id from PendingRequests stops it being tracked as
                            // pending; the removed value is discarded.
                            MoMoPayCallBackManager.PendingRequests.TryRemove(requestParameter.Id, out var value);

                            //save the result to the MomoPayRequestToPay
                            MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(momoPayCallBackRequest);
                        }
                        else
                        {
                            // Reached when there is no response, a code other than 400/404/500, or
                            // a 200 whose body is blank or not SUCCESSFUL.
                            momoPayCallBackRequest.ResponseStr = momoPayGetR2PStatusExternalRes?.ResponseStr;
                            momoPayCallBackRequest.IsProcessing = false;

                            //if the status set to failed the transaction sill be set to Fail
                            if (momoPayGetR2PStatusRes?.status != "FAILED")
                            {
                                // Worked cases: a 200 with status "PENDING", or no response at all
                                // (status is then null), keeps the record InProgress and
                                // reschedules it through ToReRunAgain with the First rerun value;
                                // a 200 with status "FAILED" goes to the else branch.
                                momoPayCallBackRequest.CallBackStatus = (int)MoMoPayCallBackStatus.InProgress;

                                MoMoPayCallBackManager.ToReRunAgain(requestParameter.Id, (int)MoMoPayCallBackRequestRerunTimes.First);
                            }
                            else
                            {
                                // An explicit "FAILED" from the host is final, so the record
                                // leaves the pending set just as in the HTTP-error case.
                                momoPayCallBackRequest.CallBackStatus = (int)MoMoPayCallBackStatus.Failed;

                                MoMoPayCallBackManager.PendingRequests.TryRemove(requestParameter.Id, out var value);
                            }

                            //save the result to the MomoPayRequestToPay
                            MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(momoPayCallBackRequest);
                        }

                        // MasterMerchantRefId and MasterTerminalNodeId are only assigned further
                        // down, so on this path the log carries whatever values the request
                        // arrived with.
                        var communicationLog = FillCommunicationLogObj(requestParameter);

                        SaveCommunicationLogsAndExceptionLogs(communicationLog, out currCommunicationLog,
                            null);

                        // Returning here skips the encrypted LogCommunicationMessage call at the
                        // end of the method.
                        return response;
                    }

                    //fill this info based on the master merchant info
                    Merchant merchantMasterInfo = MerchantDBHelper.GetMerchant((long)momoPayCallBackRequest.MerchantRefId.GetValueOrDefault(),
                        false);

                    // TerminalNodeId falls back to 0 when the record has none; the merchant and
                    // terminal found here are used directly below, so the record's MerchantRefId
                    // and TerminalNodeId must resolve to existing rows.
                    var masterTermianl =
                        TerminalDBHelper.GetTerminal((int)momoPayCallBackRequest.TerminalNodeId.GetValueOrDefault());

                    // Stored on the request so FillCommunicationLogObj can use the master merchant
                    // and terminal; the CheckTxnStatus job later receives this same request
                    // object.
                    requestParameter.MasterMerchantRefId = merchantMasterInfo.MerchantRefId;
                    requestParameter.MasterTerminalNodeId = masterTermianl.NodeId;

                    // The adapter chosen by the host's message type and format maps the raw host
                    // response into the ExecuteTransactionRes whose AmountTrxn, CurrencyCode and
                    // RetrievalRefNr StoreTransaction reads.
                    MessagesAdapter messagesAdapter =
                        MessagesAdapter.CreateAdapter(momoPayHost.MessageType, momoPayHost.MessageFormat);

                    ExecuteTransactionRes tmpResponse = new ExecuteTransactionRes();
                    messagesAdapter.ConvertFromExternalResponse(getR2PStatusResObj, tmpResponse);

                    // The NotAllowedForPts setting, read per bank, decides whether the net
                    // settlement amount is rounded up; a missing or non-boolean value parses as
                    // false.
                    bool.TryParse(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.NotAllowedForPts,
                        merchantMasterInfo.BankId), out bool isNetAmountCieling);

                    //store charge transaction
                    long trxnLogId = StoreTransaction(tmpResponse, merchantMasterInfo, masterTermianl,
                        momoPayHost.HostRefId,
                        momoPayCallBackRequest.Id.ToString(), requestParameter.MerchantReference,
                        requestParameter.MobileNumber, out string externalReceiptNo);

                    //to update the txnId in DB
                    momoPayCallBackRequest.CallBackStatus = (int)MoMoPayCallBackStatus.Received;
                    // The transaction just stored uses the callback record id as
                    // merchantReference, requestParameter.MerchantReference as its URN and the
                    // mobile number as payer; externalReceiptNo is the host's RetrievalRefNr.
                    momoPayCallBackRequest.ResponseStr = momoPayGetR2PStatusExternalRes?.ResponseStr;
                    // Links the callback record to the row StoreTransaction wrote, so on this path
                    // a Received record carries its TransactionId.
                    momoPayCallBackRequest.TransactionId = trxnLogId;
                    MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(momoPayCallBackRequest);

                    // The id leaves the pending set only after the record has been saved as
                    // Received.
                    MoMoPayCallBackManager.PendingRequests.TryRemove(requestParameter.Id, out var v);

                    // The job is enqueued only when IsUseSignalR parses as a boolean and is true;
                    // an unparsable value is skipped just like false.
                    if (bool.TryParse(SysConfigurationManager.GetConfParameterValue(
                        ConfParameterConstants.IsUseSignalR), out bool isUseSignalR))
                    {

                        if (isUseSignalR)
                        {
                            // Hangfire stores the method call and its arguments and runs it later
                            // on a worker, so the status notification is not sent within this call
                            // and CheckTxnStatus must stay public with serializable arguments.
                            BackgroundJob.Enqueue(() => CheckTxnStatus(requestParameter, merchantMasterInfo.MomoPayAccountId));
                        }
                    }

                    // AMSService supplies the acquirer fees and the MDR value used for shadow
                    // balance and net settlement.
                    AMSService amsService = new AMSService();

                    string _masterTxnExternalReceiptNo = externalReceiptNo;

                    // The transaction is re-read from the database so the fee, MDR and
                    // shadow-balance steps use the stored Amount, TxnTypeId and CurrencyId rather
                    // than the host response.
                    var confirmationTransactionRes = TransactionDBHelper.GetTransaction(trxnLogId);

                    // amount stays 0 when the host status carries no amount, and the
                    // shadow-balance requests below then get "0" as TxnAmount.
                    decimal amount = 0;
                    // Host and control fees are always 0 here, so among the fee inputs to
                    // CalcNetSettlement only the acquirer fees and the MDR value can be non-zero.
                    decimal _hostFees = 0;
                    decimal _dbccControlFees = 0;
                    decimal? _mdrValue = new decimal?(0);
                    var _acquirerFees =
                        amsService.GetAcquirerFees(confirmationTransactionRes.Amount.GetValueOrDefault(),
                        merchantMasterInfo.MerchantRefId, merchantMasterInfo.BankId, confirmationTransactionRes.TxnTypeId, confirmationTransactionRes.CurrencyId);
                    // The MDR value is looked up by the stored transaction id.
                    _mdrValue = amsService.GetMDRValue(confirmationTransactionRes.ID, null);

                    if (!string.IsNullOrWhiteSpace(momoPayGetR2PStatusRes?.amount))
                    {
                        int totalDecimalNo =
                            CurrencyManagement.GetDecimalFraction(confirmationTransactionRes.CurrencyId);

                        // InvariantCulture makes a value such as "150.50" parse with a dot
                        // separator whatever the server locale; it is then converted using the
                        // currency's number of decimal places.
                        amount = AmountConverter.ConvertToPiaster(decimal.Parse(momoPayGetR2PStatusRes?.amount, System.Globalization.CultureInfo.InvariantCulture),
                            totalDecimalNo);
                    }

                    // The same validator is used twice: ShadowBalanceCheckLimit with the MDR
                    // before the net amount is known, then ShadowBalanceSuccess with the
                    // transaction id and the net amount.
                    ValidateShadowBalance validateShadowBalance = new ValidateShadowBalance();

                    // TerminalId is formatted with "0", giving no fractional digits, while the
                    // success call below uses the default ToString.
                    validateShadowBalance.ShadowBalanceCheckLimit(new ValidateShadowBalanceReq
                    {
                        CurrentMerchant = merchantMasterInfo,
                        TxnAmount = amount.ToString(),
                        TerminalId = masterTermianl.TerminalId.ToString("0"),
                        TxnTypeId = (int)Common.Constants.TxnTypeConstants.Purchase,
                        CurrencyId = confirmationTransactionRes.CurrencyId,
                        MDRValue = _mdrValue,
                        Transaction = confirmationTransactionRes,
                    }, false);

                    // Net settlement starts from the stored transaction amount, not from the
                    // converted host amount sent as TxnAmount.
                    var netSettlementAmount =
                         TransactionManager.CalcNetSettlement(
                            (int)confirmationTransactionRes.TxnTypeId, Convert.ToDecimal(confirmationTransactionRes.Amount),
                            _hostFees, _dbccControlFees, _acquirerFees, _mdrValue, merchantMasterInfo.BankId.GetValueOrDefault());

                    // Example: a net amount of 98.2 becomes 99 when the setting is on; a null net
                    // amount becomes 0 first.
                    if (isNetAmountCieling)
                        netSettlementAmount = Math.Ceiling(netSettlementAmount.GetValueOrDefault());

                    validateShadowBalance.ShadowBalanceSuccess(new ValidateShadowBalanceReq
                    {
                        CurrentMerchant = merchantMasterInfo,
                        TxnAmount = amount.ToString(),
                        TrxnId = trxnLogId,
                        TerminalId = masterTermianl.TerminalId.ToString(),
                        TxnTypeId = (int)Common.Constants.TxnTypeConstants.Purchase,
                        NetAmount = netSettlementAmount,
                        Transaction = confirmationTransactionRes,
                    }, false);

                    // The sub-merchant split runs only when the request carries a non-blank JSON
                    // list that deserializes to at least one entry; the JSON literal null gives a
                    // null list and is skipped.
                    if (!string.IsNullOrWhiteSpace(requestParameter.MomoPaySubMerchantsDataStr))
                    {
                        List<MomoPaySubMerchantData> momoPaySubMerchantsData =
                            JsonConvert.DeserializeObject<List<MomoPaySubMerchantData>>(requestParameter.MomoPaySubMerchantsDataStr);

                        if (momoPaySubMerchantsData?.Any() == true)
                        {
                            // The master transaction is identified by its id and external receipt
                            // number, tying the sub-merchant entries back to the row
                            // StoreTransaction wrote.
                            AddMomoPayMasterTransactions addMomoPayMasterTransactions =
                                new AddMomoPayMasterTransactions();

                            AddMomoPayMasterTransactionsServiceReq addMomoPayMasterTransactionsServiceReq =
                                new AddMomoPayMasterTransactionsServiceReq();

                            // A null CurrencyId becomes 0.
                            addMomoPayMasterTransactionsServiceReq.CurrencyCodeId =
                                (int)confirmationTransactionRes.CurrencyId.GetValueOrDefault();
                            addMomoPayMasterTransactionsServiceReq.MasterMerchantMomoPayAccountId =
                                merchantMasterInfo.MomoPayAccountId.GetValueOrDefault();
                            addMomoPayMasterTransactionsServiceReq.MasterTransactionId = trxnLogId;
                            addMomoPayMasterTransactionsServiceReq.MomoPaySubMerchantsData = new MomoPaySubMerchantsData
                            {
                                SubMerchantsData = momoPaySubMerchantsData
                            };
                            addMomoPayMasterTransactionsServiceReq.BankId =
                                merchantMasterInfo.BankId.GetValueOrDefault();
                            addMomoPayMasterTransactionsServiceReq.MerchantReference =
                                requestParameter.MerchantReference;
                            addMomoPayMasterTransactionsServiceReq.MasterTransactionExternalReceiptNo =
                                _masterTxnExternalReceiptNo;
                            addMomoPayMasterTransactions.ExecuteOperation(addMomoPayMasterTransactionsServiceReq);
                        }
                    }
                }
            }

            // Reached after a successful poll, and also when the record is not eligible or the
            // host is missing.
            InternalResponse = JsonConvert.SerializeObject(response);

            // All four message strings are encrypted before logging; ExternalRequest and
            // ExternalResponse keep whatever they already held when the host was never called.
            string encryptedInternalRequest = RC5DataEncryption.EncryptData(InternalRequest);
            string encryptedInternalResponse = RC5DataEncryption.EncryptData(InternalResponse);
            string encryptedExternalRequest = RC5DataEncryption.EncryptData(ExternalRequest);
            string encryptedExternalResponse = RC5DataEncryption.EncryptData(ExternalResponse);

            // Only the four encrypted messages, the communication log id and the operation name
            // are supplied; every other argument is 0 or null.
            LogManager.LogCommunicationMessage(
            encryptedInternalRequest,
            encryptedInternalResponse,
            encryptedExternalRequest,
            encryptedExternalResponse,
            0,
            null,
            null,
            null,
            null,
            0,
            null,
            (long)currCommunicationLog,
            "MoMoPayCheckRequestToPay",
            null,
            null,
            null,
            null,
            null);

            return response;
        }

        /// <summary>
        /// Runs as a background job: asks the pay interface to send the transaction status
        /// notification for this request id, using the dynamic-QR model when the master merchant's
        /// MoMoPay account has EnableMomoQRGenerator set.
        /// </summary>
        public void CheckTxnStatus(T requestParameter, long? momoPayAccountId)
        {
            try
            { 
                CheckStatusReq checkStatusReq = new CheckStatusReq
                {
                    OrderKey = requestParameter.Id.ToString(),
                };

                bool isDynamicQrModel = false;
                // With no account id, or when the account is not found, isDynamicQrModel stays
                // false.
                if (momoPayAccountId.HasValue)
                {
                    var momoPayAccount = MomoPayAccountDbHelper.GetMomoPayAccount(momoPayAccountId.Value);
                    isDynamicQrModel = momoPayAccount != null && momoPayAccount.EnableMomoQRGenerator;
                }

                // Cryptography is forced on and the language is fixed to English; the returned
                // CheckStatusRes is not used.
                PayInterfaceCommunicator.Instance.SendRequest<CheckStatusRes>(checkStatusReq,
                    PayInterfaceCommunicatorServices.TxnStatusNotification, CUBELang.English,
                    forceCryptographyOn: true, isDynamicQrModel: isDynamicQrModel);
            }
            catch (Exception ex)
            {
                // The exception is logged and then rethrown, so the job itself still ends in
                // failure.
                LogManager.LogException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Writes one approved purchase row and sends merchant and aggregator notifications;
        /// returns the new transaction id and, through externalReceiptNo, the host's
        /// RetrievalRefNr.
        /// </summary>
        private long StoreTransaction(ExecuteTransactionRes response, Merchant merchantRespone,
            Terminal terminalRespone, int hostRefId, string merchantReference, string urn, string mobileNumber,
            out string externalReceiptNo)
        {
            long trxnLogId = 0;

            // Required joins an ambient transaction if one exists; ReadCommitted sets the
            // isolation level for a new one. Nothing is committed unless scope.Complete runs
            // before disposal.
            using (TransactionScope scope = new TransactionScope(TransactionScopeOption.Required,
                new TransactionOptions { IsolationLevel = IsolationLevel.ReadCommitted }))
            {
                //insert the transaction 
                Transaction trxn = new Transaction();

                // Local server time is used for the transaction date and for the notification
                // timestamps.
                trxn.Date = DateTime.Now;
                trxn.Amount = Convert.ToDecimal(response.AmountTrxn);
                trxn.MerchantId = merchantRespone.MerchantId;
                trxn.MerchantRefId = merchantRespone.MerchantRefId;
                trxn.TerminalId = terminalRespone.TerminalId;
                trxn.TerminalNodeId = terminalRespone.NodeId;
                // CurrencyCode must be a numeric code that fits in a short; a null or non-numeric
                // value throws here, before anything is saved, and the scope is left without
                // Complete.
                trxn.CurrencyId = short.Parse(response.CurrencyCode);
                // Every row written here is a successful purchase, since only a SUCCESSFUL poll
                // reaches this method.
                trxn.ResponseCode = Convert.ToInt32(MiGSConstants.SuccessActionCode);
                trxn.TxnTypeId = (int)TxnTypeConstants.Purchase;
                trxn.MerchantName = merchantRespone.MerchantName;
                // The chained assignment sets both the row and the out parameter, so
                // externalReceiptNo is assigned on every path that returns.
                trxn.ExternalReceiptNo = externalReceiptNo = response.RetrievalRefNr;
                trxn.AggregatorId = merchantRespone.AggregatorId;
                trxn.HostRefId = hostRefId;
                trxn.URN = urn;
                trxn.Mobile = mobileNumber;

                // The new id becomes the SystemReference in the notifications below and is the
                // value the caller links to the callback record.
                trxnLogId = TransactionDBHelper.SaveTransaction(trxn);

                FetchMerchantChannel storeTransactionHelper = new FetchMerchantChannel();

                FetchMerchantChannelRes fetchMerchantChannelRes =
                    storeTransactionHelper.ExecuteOperation(new FetchMerchantChannelReq
                    {
                        Merchant = merchantRespone
                    });

                // Notification happens when either the merchant or the aggregator URL is set; each
                // one is posted on its own below, so both may go out.
                bool doesMerchantRequireNotificationUrl = !string.IsNullOrWhiteSpace(fetchMerchantChannelRes.NotifyURL)
                                                          || !string.IsNullOrWhiteSpace(fetchMerchantChannelRes
                                                              .AggNotifyURL);
                try
                {
                    if (doesMerchantRequireNotificationUrl)
                    {
                        //POST here
                        if (!string.IsNullOrWhiteSpace(fetchMerchantChannelRes.NotifyURL))
                        {
                            // A stored secret key is decrypted with RC4; when none is stored, the
                            // terminal default secret key is passed instead.
                            string _secretKey =
                                !string.IsNullOrWhiteSpace(fetchMerchantChannelRes.NotifySecretKey)
                                    ? RC4DataEncryption.DecryptData(fetchMerchantChannelRes
                                        .NotifySecretKey)
                                    : MwServerConstants.TerminalSecretKey;

                            // MerchantId and TerminalId are floored before printing, and the
                            // timestamps use the 14-digit yyyyMMddHHmmss form; the merchant
                            // notification goes through NotifiyWithTrails, while the aggregator
                            // one below uses Notifiy with the same fields.
                            SendNotificationToMerchant.NotifiyWithTrails(new NotifyPaymentReq
                            {
                                MerchantId = Math.Floor(merchantRespone.MerchantId)
                                    .ToString(),
                                TerminalId = Math.Floor(terminalRespone.TerminalId)
                                    .ToString(),
                                DateTimeLocalTrxn = DateTime.Now.ToString("yyyyMMddHHmmss"),
                                AuthorizationDateTime = trxn.Date.GetValueOrDefault()
                                    .ToString("yyyyMMddHHmmss"),
                                Message = "Approved",
                                PaidThrough = TransactionChannel.MOMO.ToString(),
                                SystemReference = trxnLogId.ToString(),
                                NetworkReference = response.RetrievalRefNr,
                                MerchantReference = urn,
                                Amount = response.AmountTrxn,
                                Tip = trxn.TipAmount.GetValueOrDefault()
                                    .ToString(),
                                Currency = response.CurrencyCode,
                                PayerAccount = mobileNumber,
                                Status = "Success",
                                ActionCode = MiGSConstants.SuccessActionCode
                            }, fetchMerchantChannelRes.NotifyURL, _secretKey, merchantRespone.MerchantRefId,
                                terminalRespone.NodeId);
                        }

                        //POST here
                        if (!string.IsNullOrWhiteSpace(fetchMerchantChannelRes.AggNotifyURL))
                        {
                            // The aggregator URL and key overwrite the merchant ones on the
                            // fetched result, so the key selection below repeats the merchant
                            // logic on the aggregator values.
                            fetchMerchantChannelRes.NotifyURL = fetchMerchantChannelRes.AggNotifyURL;
                            fetchMerchantChannelRes.NotifySecretKey = fetchMerchantChannelRes.AggNotifySecretKey;

                            string _secretKey =
                                !string.IsNullOrWhiteSpace(fetchMerchantChannelRes.NotifySecretKey)
                                    ? RC4DataEncryption.DecryptData(fetchMerchantChannelRes
                                        .NotifySecretKey)
                                    : MwServerConstants.TerminalSecretKey;

                            SendNotificationToMerchant.Notifiy(new NotifyPaymentReq
                            {
                                MerchantId = Math.Floor(merchantRespone.MerchantId)
                                    .ToString(),
                                TerminalId = Math.Floor(terminalRespone.TerminalId)
                                    .ToString(),
                                DateTimeLocalTrxn = DateTime.Now.ToString("yyyyMMddHHmmss"),
                                AuthorizationDateTime = trxn.Date.GetValueOrDefault().ToString("yyyyMMddHHmmss"),
                                Message = "Approved",
                                PaidThrough = TransactionChannel.MOMO.ToString(),
                                SystemReference = trxnLogId.ToString(),
                                NetworkReference = response.RetrievalRefNr,
                                MerchantReference = urn,
                                Amount = response.AmountTrxn,
                                Tip = trxn.TipAmount.GetValueOrDefault().ToString(),
                                Currency = response.CurrencyCode,
                                Status = "Success",
                                PayerAccount = mobileNumber,
                                ActionCode = MiGSConstants.SuccessActionCode
                            }, fetchMerchantChannelRes.NotifyURL, _secretKey, merchantRespone.MerchantRefId,
                                terminalRespone.NodeId);
                        }
                    }
                }
                catch (Exception) { }
                // Any exception from the notification block is swallowed by the empty catch, so a
                // failed notification never prevents Complete; an exception from SaveTransaction
                // or FetchMerchantChannel skips Complete, so the scope does not commit.
                scope.Complete();
            }

            return trxnLogId;
        }

        /// <summary>
        /// Builds the minimal communication log for the not-successful path: the request time as a
        /// culture-dependent string plus the master merchant and terminal ids from the request.
        /// </summary>
        public override CommunicationLog FillCommunicationLogObj(T request)
        {
            CommunicationLog communicationLog = new CommunicationLog();

            communicationLog.RequestDateTime = DateTime.Now.ToString();
            communicationLog.MerchantRefId = request.MasterMerchantRefId;
            communicationLog.TerminalNodeId = request.MasterTerminalNodeId;

            return communicationLog;
        }
    }

    /// <summary>
    /// Check transfer commission amount status processing class
    /// </summary>
    public class ChkTransferCommissionAmtStatus
        : ChkTransferCommissionAmtStatus<MomoPayCheckTransferCommissionAmountStatusReq,
            MomoPayCheckTransferCommissionAmountStatusRes>
    {
    }
}
