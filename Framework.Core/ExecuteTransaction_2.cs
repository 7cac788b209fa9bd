/*
 * Execute runs one payment request from start to finish. It first validates the request and routes
 * it. A Benefit host id is passed straight through. A positive host id is called directly, with
 * one MiGS retry. Otherwise the bank configuration chooses a domestic route, a TParameter route or
 * an ordered list of hosts. After routing, the message type decides what happens: reversal and
 * network messages are only serialised, settlements are stored or batched, logged transactions are
 * saved with shadow-balance and notification follow-ups, and other requests rebuild the response
 * from an existing transaction. Instance fields such as currCommunicationLog, transactionMerchant,
 * braroNiaRefNo and isShadowUpdated carry state between these steps and into the catch block. That
 * block records a shadow-balance outcome, writes logs and stores failed business transactions.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message;
using Common.Message.CubeMessages;
using Common.Message.Framework.core;
using Framework.Manager;
using Hangfire;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using SOLRANEX.EntityDBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.ISOEngine;
using SOLRANEX.Security;
using SOLRANEX.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Framework.Core
{
    public partial class ExecuteTransaction<T, R> : CubeOperationBase<T, R>
        where T : ExecuteTransactionReq, new()
        where R : ExecuteTransactionRes, new()
    {
        /// <summary>
        /// The request and response are filled in place: routing rewrites requestParameter.HostID,
        /// and every branch writes results into responseParameter instead of returning a value.
        /// </summary>
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Any exception from validation, routing or storage, including the business exceptions
            // thrown below, lands in the catch block, which applies the shadow-balance and logging
            // rules for failures.
            try
            {
                #region Validate Request

                //Validate the required fields in the request
                if (!isRequestValid)
                {
                    // isRequestValid is read here, not computed; if the helper throws, the request
                    // goes straight to the catch block.
                    ThrowExceptionForInvalidRequest();
                }

                // This runs before any host is contacted, so whatever it raises ends the request
                // before routing.
                ValidateTransactionAmount(requestParameter);

                // isAutoBatch also controls the settlement branch further down, where it decides
                // whether to upload a batch and whether to close the terminal batch.
                if (isAutoBatch)
                {
                    //validate batch for auto batch upload terminals
                    CheckTransactionBatch(requestParameter, responseParameter);
                }

                // A tokenization account is loaded only for anonymous web requests that ask to
                // save the card. On other paths TokenizationAccount may be unset, which is why the
                // later save-card check reads it with ?.
                if (requestParameter.IsSaveCard && AllowAnonymous &&
                    requestParameter.IsWebRequest)
                {
                    SetTokenizationAccount();
                }
                // This token stays empty on the Benefit path, since no host is called there, and
                // is passed as it is to StoreTransactionInDB.
                var receiptToken = string.Empty;

                //Check order or invoice status for bill payment requests
                CheckStatusForOrderOrInvoiceStatus(requestParameter);

                // The message type and processing code are parsed with int.Parse, so non-numeric
                // text throws here and ends in the catch block. A null isOfflinePinValid counts as
                // false. TxnTypeId is passed to Notify later.
                TxnTypeId = (int)CacheManager.Instance.WrapTransactionLookup(int.Parse(requestParameter.MessageTypeID),
                    int.Parse(requestParameter.ProcessingCode), requestParameter.isOfflinePinValid.GetValueOrDefault());

                #endregion

                #region Execute Transactions with NPS, NPG/AMEX, Diners, Domestic Switch and Bank configuration

                // For a Benefit request no host is called. The action code and payment id already
                // on the request become the response, as if a host had answered.
                if (requestParameter.HostID == BenefitConstants.BenefitHostId)
                {
                    responseParameter.HostID = requestParameter.HostID;
                    responseParameter.ActionCode = requestParameter.ActionCode;
                    responseParameter.TransactionNo = requestParameter.BenefitPaymentId;

                    // This value is kept in a field so that later steps in this class can read it.
                    ExtraInformation = requestParameter.ExtraInformation;

                    invoiceReference3 = requestParameter.BenefitPaymentId;
                    // This flag lets the catch block apply ShadowBalanceSuccess to a Benefit
                    // request that already carries the success action code, even if a later step
                    // throws.
                    isShadowUpdated = true;
                }
                else if (requestParameter.HostID > 0)
                {
                    // NPS, NPG/AMEX, Diners
                    receiptToken = HostCallExecute(requestParameter, responseParameter, currCommunicationLog, bankId);

                    // update shadowBalance fail if transaction challenged and stop
                    if (responseParameter.ChallengeRequired)
                    {
                        // A challenged transaction returns "00" but is charged as a shadow-balance
                        // failure. The return skips storing the transaction and saving the final
                        // communication log.
                        responseParameter.ActionCode = "00";
                        ShadowBalanceFail(requestParameter, transactionMerchant.MerchantRefId);
                        return;
                    }

                    // MiGS retry
                    if ((responseParameter.RoutingResult == RoutingResult.UnableToSendRequest) &&
                        ((HostsCommunicator)MWServer.Instance.HostsFactory.GetHost(requestParameter.HostID)).IsMiGSEnabled &&
                        requestParameter.MessageTypeID == MessageTypeConstants.MT0200 &&
                        requestParameter.ProcessingCode == ProcessingCodeConstants.PC000000)
                    {
                        // The retry applies only when the first send failed, the first host has
                        // MiGS enabled, and the request is a 0200 with processing code 000000.
                        // Rewriting HostID means getHost further down resolves to the MiGS host.
                        requestParameter.HostID = MWServer.Instance.MiGSHostId;
                        // Resetting RoutingResult clears the first send failure. The
                        // ServerConnectionError check after routing then reacts only if the retry
                        // sets UnableToSendRequest again.
                        responseParameter.RoutingResult = RoutingResult.UnableToReceiveResponse;

                        // save new communication log
                        LogInternalRequest(requestParameter, out currCommunicationLog);

                        // The retry writes into the new communication log created just above, so
                        // the MiGS attempt is logged apart from the failed one.
                        receiptToken = HostCallExecute(requestParameter, responseParameter, currCommunicationLog,
                            bankId);

                        // update shadowBalance fail if transaction challenged
                        if (responseParameter.ChallengeRequired)
                        {
                            responseParameter.ActionCode = "00";
                            ShadowBalanceFail(requestParameter, transactionMerchant.MerchantRefId);
                            return;
                        }
                    }
                    // NPS, NPG/AMEX, Diners, domestic
                }
                else
                {
                    // This branch handles HostID 0 or below. A null bankId becomes 0 in the
                    // configuration lookup.
                    var currBankCommunicator = MWServer.Instance.BankFactory.GetBank(bankId);
                    var isHostAttempted = false;

                    // validate bank configuration. validate mpgs. routing to domestic switch
                    var currBankConfiguration =
                        CacheManager.Instance.GetBankConfiguration(bankId.GetValueOrDefault());
                    // If no bank configuration is found, the else branch at the end throws a
                    // system RequestError.
                    if (currBankConfiguration != null)
                    {
                        // The original transaction may already fix the host. A route is chosen
                        // here only when HostID is still 0 afterwards.
                        UpdateHostIdByOriginalTrxn(requestParameter, currBankConfiguration);
                        if (requestParameter.HostID == 0)
                        {
                            // A domestic route needs both the bank configuration and the merchant
                            // channel to allow it.
                            if (currBankConfiguration.DomesticRoute && merchantChannel.IsDomesticRoute)
                            {
                                var environment = Common.Constants.Resources.SOLRANEX_App_GlobalResources.EnvironmentName;
                                // IsLibya is compared case-insensitively, so "True" and "TRUE"
                                // also choose NPG. This applies only when the environment name
                                // equals the Test value.
                                if (environment == EnvironmentName.Test.ToString() &&
                                    Common.Constants.Resources.SOLRANEX_App_GlobalResources.IsLibya.ToLower() == "true")
                                {
                                    // NPG domestic in case of Libya - sandbox
                                    if (MWServer.Instance.HostsFactory.GetHost(NPGConstants.NPGHostId) != null)
                                    {
                                        // The host id is set only when that host is registered in
                                        // the factory. Otherwise HostID stays 0 and the ordered
                                        // host list below is used.
                                        requestParameter.HostID = NPGConstants.NPGHostId;
                                    }
                                }
                                else
                                {
                                    // NPS domestic
                                    if (MWServer.Instance.HostsFactory.GetHost(NPSConstants.NPSHostId) != null)
                                    {
                                        requestParameter.HostID = NPSConstants.NPSHostId;
                                    }
                                }
                                // NPS domestic
                            }
                            else
                            {
                                //Check for TParameter Data to update Host Id
                                CheckTransactionRoutsWithUpdateHostId(requestParameter,
                                    merchantChannel.MerchantRefIdForSupportServices);
                            }
                        }

                        // A positive HostID here may come from the original transaction, the
                        // domestic choice or the TParameter routes. It gets exactly one validated
                        // call, with no failover.
                        if (requestParameter.HostID > 0)
                        {
                            // MPGS/Diners
                            if (!ValidateHostWithBankConfg(requestParameter.HostID, requestParameter.IsWebRequest,
                                currBankConfiguration, transactionMerchant, false))
                            {
                                // The host was chosen but is not enabled for this bank and
                                // channel, so the request fails as a business error and is stored
                                // by the catch block.
                                throw new SOLRANEXBusinessException(MwServerConstants.HostNotEnabledBankError);
                            }

                            // RoutingResult is preset before the call. It keeps this value unless
                            // HostExecute records another outcome.
                            responseParameter.RoutingResult = RoutingResult.UnableToReceiveResponse;
                            receiptToken = HostCallExecute(requestParameter, responseParameter, currCommunicationLog,
                                bankId);
                            // update shadowBalance fail if transaction challenged
                            if (responseParameter.ChallengeRequired)
                            {
                                responseParameter.ActionCode = "00";
                                ShadowBalanceFail(requestParameter, transactionMerchant.MerchantRefId);
                                return;
                            }
                            // MPGS/Diners
                        }
                        else
                        {
                            // domestic bank configuration
                            if ((currBankConfiguration.IsEcommerce_ICS && requestParameter.IsWebRequest) ||
                                (currBankConfiguration.IsPos_ICS && !requestParameter.IsWebRequest))
                            {
                                // route thru Bank configuration
                                var hosts = requestParameter.IsWebRequest
                                    ? currBankCommunicator.HostsOrderEcommerce
                                    : currBankCommunicator.HostsOrderPOS;
                                // A null or empty host order for the channel also ends in
                                // HostOrderError.
                                if (hosts != null && hosts.Any())
                                {
                                    // The hosts are tried as a failover list. Each host that
                                    // passes validation is called, and the loop stops at the first
                                    // one whose result is not UnableToSendRequest. For example,
                                    // with hosts A, B and C, if A fails validation, B cannot be
                                    // sent to and C answers, HostID is left as C.
                                    foreach (var domesticHostId in hosts)
                                    {
                                        requestParameter.HostID = domesticHostId;
                                        if (ValidateHostWithBankConfg(requestParameter.HostID,
                                            requestParameter.IsWebRequest,
                                            currBankConfiguration, transactionMerchant, false))
                                        {
                                            isHostAttempted = true;
                                            responseParameter.RoutingResult =
                                                RoutingResult.UnableToReceiveResponse;
                                            receiptToken = HostCallExecute(requestParameter, responseParameter,
                                                currCommunicationLog, bankId);
                                            // update shadowBalance fail if transaction challenged
                                            if (responseParameter.ChallengeRequired)
                                            {
                                                responseParameter.ActionCode = "00";
                                                ShadowBalanceFail(requestParameter, transactionMerchant.MerchantRefId);
                                                return;
                                            }

                                            // Only a send failure moves on to the next host. A
                                            // declined or unanswered call still ends the loop.
                                            if (responseParameter.RoutingResult != RoutingResult.UnableToSendRequest)
                                            {
                                                break;
                                            }
                                        }
                                    }

                                    // If no host in the list passed validation, nothing was
                                    // called, so the request fails instead of going on with the
                                    // last HostID tried.
                                    if (!isHostAttempted)
                                    {
                                        throw new SOLRANEXBusinessException(MwServerConstants.HostNotEnabledBankError);
                                    }
                                }
                                else
                                {
                                    throw new SOLRANEXBusinessException(MwServerConstants.HostOrderError);
                                }
                            }
                            else
                            {
                                throw new SOLRANEXBusinessException(MwServerConstants.HostOrderError);
                            }
                        }
                    }
                    else
                    {
                        throw new SOLRANEXSystemException(MwServerConstants.RequestError);
                    }
                    // domestic bank configuration
                }

                // This check covers every branch. If the last host attempt could not send,
                // including a failover list that ran out, the request fails with
                // ServerConnectionError.
                if (responseParameter.RoutingResult == RoutingResult.UnableToSendRequest)
                {
                    throw new SOLRANEXBusinessException(MwServerConstants.ServerConnectionError);
                }

                // The lookup uses the HostID that routing left on the request. It can be null, so
                // each later use checks getHost first.
                var getHost = MWServer.Instance.HostsFactory.HostsList.FirstOrDefault(hostItem => hostItem.HostID == requestParameter.HostID);

                #region Save Transaction to DB

                // For 0400 and 0800 messages the serialised response is only kept in
                // InternalResponse. No transaction row is written here.
                if (requestParameter.MessageTypeID == MessageTypeConstants.MT0400 ||
                    requestParameter.MessageTypeID == MessageTypeConstants.MT0800)
                {
                    InternalResponse = JsonConvert.SerializeObject(responseParameter);
                }
                else if (requestParameter.MessageTypeID == MessageTypeConstants.MT0500)
                {
                    if (responseParameter.ActionCode == MiGSConstants.SuccessActionCode)
                    {
                        // A successful settlement is stored by a Hangfire background job. Hangfire
                        // serialises the call and its arguments when the job is queued and runs it
                        // later.
                        BackgroundJob.Enqueue(() => StoreSettlementInDB(requestParameter, transactionMerchant, transactionTerminal));
                    }
                    // Store Settlement Messages in DB In case of ECR
                    else if (getHost != null &&
                            getHost.MessageFormat == MessageFormat.GenericProxy &&
                            responseParameter.ActionCode != MiGSConstants.SuccessActionCode &&
                            isAutoBatch)
                    {
                        // A failed settlement from a GenericProxy host on an auto-batch terminal
                        // gets a filled-in response and a batch upload instead of being stored.
                        FillResponseIfSettlementNotSucess(responseParameter);
                        UploadBatchAutomaticWithSettlementAsync(requestParameter, responseParameter);
                    }

                    if (isAutoBatch &&
                        transactionBatch != null &&
                        (responseParameter.ActionCode == MiGSConstants.SuccessActionCode ||
                        (getHost != null && getHost.MessageFormat != MessageFormat.GenericProxy)))
                    {
                        // The batch closes after a successful settlement, or after any settlement
                        // on a host that is not GenericProxy. A failed GenericProxy settlement
                        // leaves it open for the upload above, and so does a failed settlement
                        // when getHost is null.
                        CloseTerminalBatch(responseParameter);
                    }
                }
                else if (IsLogTransaction(requestParameter, getHost))
                {
                    // Every transaction stored on this path gets the NotInvolved notification
                    // status, passed to storage as its int value.
                    const TxnNotificationStatus txnNotificationStatus = TxnNotificationStatus.NotInvolved;
                    Decimal? toAddAmount = null;
                    DateTime? transactionDateTime;
                    string invoiceORexternalRefNumber;

                    // When getHost is null or the host is AmexGateway, the whole block below is
                    // skipped: no storage, no shadow-balance update and no notifications.
                    if (getHost != null && getHost.MessageFormat != MessageFormat.AmexGateway)
                    {
                        // The returned id becomes braroNiaRefNo and is the system reference for
                        // every later step. The out values for date/time and invoice or external
                        // reference are passed to the two notification calls.
                        braroNiaRefNo = StoreTransactionInDB(requestParameter, responseParameter, receiptToken,
                            (int)txnNotificationStatus, out transactionDateTime, out toAddAmount, out invoiceORexternalRefNumber);

                        // AMEX online call to bank
                        if (getHost != null && (getHost.MessageFormat == MessageFormat.AmexVposGateway || getHost.MessageFormat == MessageFormat.MPGS))
                        {
                            // AmexVposGateway and MPGS hosts also get an MPGS transaction record,
                            // in addition to the stored transaction.
                            StoreMPGSTransaction(requestParameter);
                        }

                        responseParameter.SystemReference = braroNiaRefNo;
                        if (!requestParameter.IsWebRequest && getHost != null && getHost.MessageFormat == MessageFormat.ONEKlikPoS)
                        {
                            // Non-web ONEKlikPoS requests get the stored reference as their
                            // transaction number, replacing the one the host set.
                            responseParameter.TransactionNo = braroNiaRefNo.ToString();
                        }

                        UpdateStanFormatForResponse(requestParameter, responseParameter);
                        // Each stored transaction gets exactly one shadow-balance outcome: success
                        // for the success action code, failure for anything else, including a
                        // blank code.
                        if (!string.IsNullOrWhiteSpace(responseParameter.ActionCode)
                            && responseParameter.ActionCode.Equals(MiGSConstants.SuccessActionCode))
                        {
                            // if Is MoMoPay Transaction, calculate TotalDeliveryAmount.
                            if (AllowAnonymous && transactionMerchant.IsMoMoPay)
                            {
                                // The delivery total is built up before ShadowBalanceSuccess,
                                // which receives the updated request. It applies only to anonymous
                                // MoMoPay payments that are not refunds, made on a non-master
                                // account with sub-merchant data.
                                var momoPayAccountId = transactionMerchant.MomoPayAccountId;

                                if (momoPayAccountId.HasValue && !IsRefund)
                                {
                                    momoPayAccountId = transactionMerchant.MomoPayAccountId;
                                    if (!MomoPayAccountDbHelper.GetMomoPayAccount(momoPayAccountId.Value).IsMaster
                                        && requestParameter.MomoPaySubMerchantsData?.SubMerchantsData?.Any() == true)
                                    {
                                        //calculate the total delivery from all submerchants and convert to minor decimal digits.
                                        foreach (var item in requestParameter.MomoPaySubMerchantsData.SubMerchantsData)
                                        {
                                            // Each delivery amount is converted to minor units and
                                            // added to the existing total, which is not reset
                                            // first. For example, 2.50 and 1.25 add 250 and 125,
                                            // so 375 in all.
                                            requestParameter.MomoPayOrderTotalDeliveryAmount += item.DeliveryAmount * 100;
                                        }
                                    }
                                }
                            }

                            ShadowBalanceSuccess(
                                requestParameter,
                                responseParameter,
                                braroNiaRefNo,
                                transactionMerchant.MerchantRefId);
                        }
                        else
                        {
                            ShadowBalanceFail(requestParameter, transactionMerchant.MerchantRefId);
                        }

                        // Notify Invoice Payment
                        if (responseParameter.ActionCode == MiGSConstants.SuccessActionCode &&
                            requestParameter.IsICNotify &&
                            requestParameter.MessageTypeID == MessageTypeConstants.MT0200 &&
                            requestParameter.ProcessingCode == ProcessingCodeConstants.PC000000)
                        {
                            NotifyInvoicePayment(responseParameter, requestParameter, braroNiaRefNo);
                        }

                        // A card is tokenised only after a successful payment and only for
                        // TokenizationType 1. Without a customer id, the customer and card are
                        // created together; otherwise the card is added to the existing customer.
                        if (requestParameter.IsSaveCard
                            && responseParameter.ActionCode == MiGSConstants.SuccessActionCode
                            && TokenizationAccount?.TokenizationType == 1)
                        {
                            try
                            {
                                if (string.IsNullOrWhiteSpace(requestParameter.TokenCustomerId))
                                {
                                    CallBraroNiaTokenCreateCustomerWithCard(requestParameter, responseParameter);
                                }
                                else
                                {
                                    CallBraroNiaTokenCreateCard(requestParameter, responseParameter);
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failed tokenisation is only logged, so the payment response
                                // already built is still returned.
                                LogManager.LogException(ex, currCommunicationLog);
                            }
                        }

                        // Notify MerchantinTask
                        Task.Run(() => NotifyMerchantInTask(requestParameter, responseParameter, braroNiaRefNo, invoiceORexternalRefNumber));
                        // The merchant notification above runs on the thread pool and is not
                        // awaited, so its exceptions are not seen here. This Notify call is queued
                        // through Hangfire with its arguments captured now, including the merchant
                        // channel's notification URLs and secret keys.
                        BackgroundJob.Enqueue(() => Notify(requestParameter, responseParameter, braroNiaRefNo,
                            transactionDateTime, TxnTypeId, maskedCardNo, transactionMerchant, transactionTerminal,
                            merchantChannel.NotifyURL, merchantChannel.NotifySecretKey,
                            merchantChannel.AggNotifyURL, merchantChannel.AggNotifySecretKey,
                            null));
                    }
                }
                else if (currentTransaction != null)
                {
                    // This path serves requests that were not logged, using the transaction
                    // already loaded into currentTransaction. The retrieval reference is filled
                    // only when the host left it empty, while the STAN is always replaced.
                    if (string.IsNullOrEmpty(responseParameter.RetrievalRefNr))
                    {
                        responseParameter.RetrievalRefNr = currentTransaction.ExternalReceiptNo;
                    }
                    responseParameter.SystemTraceNr = currentTransaction.STAN;

                    if (currentTransaction.ResponseCode.HasValue)
                    {
                        // The stored response code becomes the action code. The message text comes
                        // from the first cached response entry whose action code matches that
                        // text.
                        responseParameter.ActionCode = currentTransaction.ResponseCode.Value.ToString();

                        responseParameter.SystemReference = currentTransaction.ID;
                        var resMessage = CacheManager.Instance.TransactionResponseList.FirstOrDefault(
                            responseCode => responseCode.ActionCode == responseParameter.ActionCode);
                        if (resMessage != null)
                        {
                            responseParameter.Message = resMessage.Description;
                        }
                    }

                    if (string.IsNullOrWhiteSpace(responseParameter.Message))
                    {
                        // If there was no stored response code or no matching description, the
                        // message defaults to the decline text.
                        responseParameter.Message = "Transaction Declined";
                    }
                    InternalResponse = JsonConvert.SerializeObject(responseParameter);
                }

                #endregion

                #endregion

                // The communication log is saved only when the try block runs to this point.
                // Challenged transactions return earlier and skip it.
                SaveCommunicationLogsAndExceptionLogs(FillCommunicationLogObj(requestParameter), out currCommunicationLog);
            }
            catch (Exception ex)
            {
                if (responseParameter == null)
                {
                    // The parameter is passed by value, so a new R created here is used only by
                    // the rest of this block.
                    responseParameter = new R();
                }

                if (transactionMerchant != null)
                {
                    // Once a merchant is known, a missing or non-success action code is charged as
                    // a shadow-balance failure.
                    if (string.IsNullOrWhiteSpace(responseParameter.ActionCode)
                        || !responseParameter.ActionCode.Equals(MiGSConstants.SuccessActionCode))
                    {
                        ShadowBalanceFail(requestParameter, transactionMerchant.MerchantRefId);
                    }
                }

                // This is the opposite case: a Benefit request that already holds the success code
                // gets ShadowBalanceSuccess. It cannot overlap with the failure call above, since
                // the two need opposite action codes.
                if (isShadowUpdated && !string.IsNullOrWhiteSpace(responseParameter.ActionCode)
                        && responseParameter.ActionCode.Equals(MiGSConstants.SuccessActionCode))
                {
                    ShadowBalanceSuccess(requestParameter, responseParameter,
                        braroNiaRefNo, transactionMerchant.MerchantRefId);
                }

                if (requestParameter != null)
                {
                    // Saving the communication log here refreshes currCommunicationLog, so the
                    // exception log below can be linked to it.
                    SaveCommunicationLogsAndExceptionLogs(FillCommunicationLogObj(requestParameter), out currCommunicationLog);
                }

                var exceptionLogId = LogManager.LogException(ex, currCommunicationLog);
                if (exceptionLogId > 0)
                {
                    // The error message is built only when the exception log returned a positive
                    // id. The response is logged, encrypted, against the communication log only
                    // when that log id is positive too.
                    responseParameter.MWMessage = FillErrorMessage(requestParameter, responseParameter, ex, exceptionLogId);

                    if (currCommunicationLog > 0)
                    {
                        InternalResponse = JsonConvert.SerializeObject(responseParameter);
                        LogManager.LogCommunicationMessageAsync(null, RC5DataEncryption.EncryptData(JsonConvert.SerializeObject(responseParameter)), null, null,
                            0, null, null, null, null, 0, null, currCommunicationLog);
                    }
                }

                // Only an exception whose runtime type name is exactly SOLRANEXBusinessException,
                // in any case, matches here. For example, the system RequestError thrown for a
                // missing bank configuration does not.
                if (ex.GetType().Name.ToLower() == "SOLRANEXBusinessException".ToLower())
                {
                    // A business failure is still stored as a transaction. It gets TxnResponseCode
                    // "100" and the request amount, its exception message goes into
                    // invoiceReference1, and the new record id becomes the system reference.
                    responseParameter.TxnResponseCode = "100";
                    responseParameter.AmountTrxn = requestParameter.AmountTrxn;
                    invoiceReference1 = ex.Message;
                    const TxnNotificationStatus txnNotificationStatus = TxnNotificationStatus.NotInvolved;
                    responseParameter.SystemReference = StoreTransactionInDB(requestParameter as ExecuteTransactionReq,
                        responseParameter, string.Empty, (int)txnNotificationStatus, out _, out _, out _);
                }
            }
        }
    }
}
