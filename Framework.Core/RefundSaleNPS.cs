/*
 * Refunds an earlier card transaction, either through the NPS host or, when allowed, by recording
 * it offline without contacting the host. It then settles the merchant's shadow balance and
 * notifies parties in the background. ValidateRequest loads the merchant, its channel settings,
 * bank configuration and terminal into fields, and Execute depends on all of them, so it must run
 * first. Execute chooses offline or online processing, checks the shadow-balance limit, stores the
 * refund through StoreTransaction, and calls ShadowBalanceFail on errors or ShadowBalanceSuccess
 * once stored. NotificationHandling then runs as a Hangfire job and takes every value it needs as
 * arguments rather than from instance fields.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.BalanceManagement;
using Common.Message.CubeMessages;
using Common.Message.Framework.core;
using Common.Message.IntegrationMessages;
using Common.Message.NPSMessages;
using Framework.Definitions;
using Framework.Definitions.Transform;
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
using System.Globalization;
using System.Linq;

namespace Framework.Core
{
    /// <summary>
    /// T needs a parameterless constructor because Execute creates a new T to carry Amount and
    /// Transaction into the background job.
    /// </summary>
    public class RefundSaleNPS<T, R> : TransformOperationBase<T, R>
        where T : RefundSaleNPSReq, new()
        where R : RefundSaleNPSRes, new()
    {
        /// <summary>
        /// ID of the refund row saved by StoreTransaction; it is returned as ExternalTxnId and
        /// passed to the shadow-balance and notification steps.
        /// </summary>
        long trxnId;

        /// <summary>
        /// Merchant that owns the original transaction, loaded in ValidateRequest from
        /// Transaction.MerchantRefId; a null result is rejected there, so later methods read it
        /// without checks.
        /// </summary>
        Merchant merchant
        {
            get;
            set;
        }
        /// <summary>
        /// Terminal loaded in ValidateRequest from the original transaction's TerminalNodeId; its
        /// TerminalId, NodeId and AcquirerTerminalId feed the host message, the stored row and the
        /// shadow-balance requests.
        /// </summary>
        Terminal terminal
        {
            get;
            set;
        }
        /// <summary>
        /// Refund transaction that StoreTransaction hands back through its out parameter;
        /// ShadowBalanceSuccess reads its CurrencyId, so it must be set before that call.
        /// </summary>
        Transaction currenTransaction;

        /// <summary>
        /// Flag returned by the latest shadow-balance call; CheckShadowBalanceLimit sets it, and
        /// ShadowBalanceFail sends it back as IsShadowUpdated so the failure handling knows what
        /// the check reported.
        /// </summary>
        bool isShadowBalanceUpdate { get; set; }

        /// <summary>
        /// Decimal places of the original transaction's currency, set in ValidateRequest and used
        /// by every ConvertToPiaster call on the refund amount in this class's instance methods.
        /// </summary>
        int decimalFraction;

        /// <summary>
        /// Channel settings of the merchant, fetched during validation; Execute rejects the refund
        /// unless IsMeeza is set.
        /// </summary>
        private FetchMerchantChannelRes merchantChannel { get; set; }


        /// <summary>
        /// Checks run in order and throw on the first failure: transaction present, refund amount
        /// not above the original, PAN present and Luhn-valid, expiry exactly four characters long,
        /// then merchant, bank settings and terminal found. As side effects it fills
        /// decimalFraction, merchant, merchantChannel and terminal for Execute.
        /// </summary>
        protected override void ValidateRequest(T requestParameter)
        {
            if (requestParameter.Transaction == null)
            {
                throw new SOLRANEXSystemException(BusinessExceptionConstants.InvalidRequest);
            }
            // Must be set before the amount comparison below, which converts with it.
            decimalFraction = CurrencyManagement.GetDecimalFraction(requestParameter.Transaction.CurrencyId);
            // Compared in converted units, the same units StoreTransaction writes to Amount. For
            // example, an original Amount of 10000 allows a converted refund of 10000 but rejects
            // 10001. Only the original transaction's Amount takes part in the comparison.
            if (requestParameter.Transaction.Amount < SOLRANEX.Utilities.AmountConverter.ConvertToPiaster(requestParameter.Amount, decimalFraction))
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidTransactionRefundAmount);
            }

            if (string.IsNullOrWhiteSpace(requestParameter.PAN) || !SOLRANEX.Utilities.CardValidation.checkLuhn(requestParameter.PAN))
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidCardNumber);
            }

            bool isValidExpiryDate = true;
            // Only the length is checked, so any four characters pass; the value is not parsed as
            // a month and year here.
            if (string.IsNullOrWhiteSpace(requestParameter.DateExpiration) || requestParameter.DateExpiration.Length != 4)
            {
                isValidExpiryDate = false;
            }

            if (!isValidExpiryDate)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidDateExpiration);
            }
            // A missing MerchantRefId becomes 0 through GetValueOrDefault; a null lookup result
            // fails the request.
            merchant = SOLRANEX.DBHelper.MerchantDBHelper.GetMerchant(requestParameter.Transaction.MerchantRefId.GetValueOrDefault(), false);
            if (merchant == null)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }

            // Fetched here so that Execute can test IsMeeza before doing any work.
            FetchMerchantChannel fetchMerchantChannelOperation = new FetchMerchantChannel();
            merchantChannel = fetchMerchantChannelOperation.ExecuteOperation(new FetchMerchantChannelReq()
            {
                Merchant = merchant
            });

            BankConfiguration bankConfiguration = CacheManager.Instance.GetBankConfiguration(merchant.BankId.GetValueOrDefault());
            // Both the NPS e-commerce flag and the general e-commerce flag must be on; a bank with
            // no cached configuration is rejected the same way.
            if (bankConfiguration == null || !bankConfiguration.IsEcommerce_NPS || !bankConfiguration.IsEcommerce)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }
            terminal = SOLRANEX.DBHelper.TerminalDBHelper.GetTerminal(requestParameter.Transaction.TerminalNodeId.GetValueOrDefault());
            if (terminal == null)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }
        }
        
        /// <summary>
        /// Checks, in this order, that the NPS listener is enabled in configuration, that the
        /// shared communicator is not logged off, and that it is both connected and logged in; each
        /// failure throws a business exception with its own message. Only the online branch of
        /// Execute calls it, so offline refunds go ahead without these checks.
        /// </summary>
        private void CheckNPSCommunicator()
        {
            if (!SysConfigurationManager.GetConfParamBool(ConfParameterConstants.NPSListnerEnabled))
            {
                throw new SOLRANEXBusinessException("NPS host isn't configured at the system");
            }
            if (NPSCommunicator.Instance.IsLogoff)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.IssuerInoperative);
            }
            if (!NPSCommunicator.Instance.Isconnected || !NPSCommunicator.Instance.IsLoggedIn)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.NPSNotConnect);
            }
        }

        /// <summary>
        /// Processes the refund using the fields ValidateRequest filled. On success it sets
        /// Transaction, ExternalTxnId and Success on the response and enqueues
        /// NotificationHandling; any exception from the host, storage or shadow-balance steps
        /// propagates to the caller.
        /// </summary>
        protected override void Execute(T requestParameter, R responseParameter)
        {
            if (!merchantChannel.IsMeeza)
            {
                throw new SOLRANEXBusinessException("The Merchant isn't enabled for Meeza");
            }

            long requestLogId = 0;

            string serializedMessage = JsonConvert.SerializeObject(requestParameter);

            // Logs the serialized request as a new log entry, starting from id 0, and keeps its id
            // so that the stored transaction in the offline branch can be linked to it.
            requestLogId = base.SaveCommunicationLogs(requestLogId, (int)MessageChanel.BankPortal, (int)MessagesTypes.Refund, serializedMessage);

            // City and country come from the cached lists; a missing id or no match leaves the
            // value empty, and the padding below fills its width.
            string cityName = string.Empty;
            if (merchant.StateId != null)
            {
                State state = CacheManager.Instance.StateList.FirstOrDefault(s => s.Id == merchant.StateId.GetValueOrDefault());
                if (state != null)
                {
                    cityName = state.Name;
                }
            }

            string countryIso = string.Empty;
            if (merchant.CountryId != null)
            {
                Country country = CacheManager.Instance.CountryList.FirstOrDefault(s => s.Id == merchant.CountryId.GetValueOrDefault());
                if (country != null)
                {
                    countryIso = country.Iso;
                }
            }

            // Builds the fixed-layout card-acceptor name from the merchant name, city, three blank
            // positions and country, passing them to PadRightExact with widths 22, 13, 3 and 2,
            // which sum to 40.
            string merchantName = string.Concat(Convert.ToString(merchant.MerchantName).PadRightExact(22, ' '), Convert.ToString(cityName).PadRightExact(13, ' '), string.Empty.PadRightExact(3, ' '), Convert.ToString(countryIso).PadRightExact(2, ' '));


            ExecuteTransactionRes executeRes = new ExecuteTransactionRes();


            // Offline is the default, and an original RefundRequest always goes online. For any
            // other original, when the bank's IsEnableOfflineRefundNPS setting is false, the
            // refund goes online only if the original ID is at or below the last NPS settlement's
            // LastTransactionId. For example, with a last settled ID of 5000, ID 4800 goes online
            // and 5200 stays offline. With no settlement record, or with the setting true, it
            // stays offline. bool.Parse throws on any setting value other than true or false.
            bool isOfflineProcessing = true;

            if (requestParameter.Transaction.TxnTypeId == (int)TransactionType.RefundRequest)
            {
                isOfflineProcessing = false;
            }
            else if (!bool.Parse(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.IsEnableOfflineRefundNPS, merchant.BankId.GetValueOrDefault())))
            {
                NPSSettlement nPSSettlement = NPSSettlementDBHelper.GetNPSSettlementGetLastPerBank(merchant.BankId.GetValueOrDefault());

                if (nPSSettlement != null && requestParameter.Transaction.ID <= nPSSettlement.LastTransactionId)
                {
                    isOfflineProcessing = false;
                }
            }

            // Type used for the shadow-balance calls and the notification job: offline gives
            // RefundOffline, online with an original Sale or CompletionRequest gives Completion,
            // and any other online original gives RefundTransactionApproved.
            int txnTypeId = isOfflineProcessing ? (int)TransactionType.RefundOffline :
                (requestParameter.Transaction.TxnTypeId == (int)TransactionType.Sale ||
                requestParameter.Transaction.TxnTypeId == (int)TransactionType.CompletionRequest) ?
                (int)TransactionType.Completion : (int)TransactionType.RefundTransactionApproved;



            if (isOfflineProcessing)
            {
                // Called before the try, so a rejected limit check throws without
                // ShadowBalanceFail running.
                this.CheckShadowBalanceLimit(requestParameter, txnTypeId);
                try
                {
                    // In the UAT environment the time comes from the bank's time zone through
                    // GetDateTimeZone; everywhere else it is the server's local time.
                    DateTime now = Common.Constants.Resources.SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.UAT.ToString() ? base.GetDateTimeZone(null, this.merchant.BankId) : DateTime.Now;
                    executeRes.DateTime = now;
                    // The "0" format writes the converted amount with no decimals or group
                    // separators.
                    executeRes.AmountTrxn = SOLRANEX.Utilities.AmountConverter.ConvertToPiaster(requestParameter.Amount, decimalFraction).ToString("0");
                    executeRes.CurrencyCode = requestParameter.Transaction.CurrencyId.ToString();
                    executeRes.ProcessingCode = ProcessingCodeConstants.PC200000;
                    // Sale and CompletionRequest originals get MT0100 and all others get MT0200;
                    // StoreTransaction later derives the stored type from this value.
                    executeRes.MessageTypeID = (requestParameter.Transaction.TxnTypeId == (int)TransactionType.Sale ||
                        requestParameter.Transaction.TxnTypeId == (int)TransactionType.CompletionRequest) ?
                        MessageTypeConstants.MT0100 : MessageTypeConstants.MT0200;
                    executeRes.MerchantName = merchantName;
                    // Next(0, 9999) yields 0 to 9998, padded to four digits, such as 0042.
                    executeRes.SystemTraceNr = new Random().Next(0, 9999).ToString("D4");
                    // The retrieval reference is the last year digit, the three-digit day of the
                    // year, the two-digit hour, then the trace number. The D6 format has no effect
                    // on a string argument, so the four-digit trace is inserted as is: year digit
                    // 5, day 36, hour 09 and trace 0427 give 5036090427.
                    executeRes.RetrievalRefNr = string.Format("{0}{1:D3}{2:HH}{3:D6}", now.Year % 10, now.DayOfYear, now, executeRes.SystemTraceNr);
                    executeRes.POSCondCode = requestParameter.Transaction.PosConditionCode;
                    // With MT0100, StoreTransaction maps this flag to RefundOffline.
                    executeRes.isOfflinePinValid = true;

                    string captureDate = now.ToString("MMdd");

                    // When the configured NPS cutover date (yyyyMMdd) equals today, the capture
                    // date moves to the next day, and AddDays handles month and year rollover. An
                    // unparseable value is logged and treated as no cutover.
                    bool isCutover = false;
                    ConfParameter confParameter = SysConfigurationManager.GetCutoverNPS();
                    if (confParameter != null && !string.IsNullOrWhiteSpace(confParameter.ParamValue))
                    {
                        try
                        {
                            if (DateTime.ParseExact(confParameter.ParamValue, "yyyyMMdd", null) == DateTime.Today)
                            {
                                isCutover = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            LogManager.LogMessage(ex.ToString(), SOLRANEXLogSeverity.Error);
                        }
                    }
                    executeRes.CaptureDate = isCutover ? now.AddDays(1).ToString("MMdd") : captureDate;



                    // The card number reaches storage only in encrypted form, through the NPS
                    // details job that StoreTransaction enqueues.
                    string encryptedCardNo = RC5DataEncryption.EncryptData(requestParameter.PAN);
                    trxnId = StoreTransaction(executeRes, requestParameter.Transaction, requestLogId, encryptedCardNo, requestParameter.RefundTransactionDetails, out currenTransaction);
                }
                catch (Exception)
                {
                    // Any failure after the limit check, including one inside StoreTransaction, is
                    // reported to the shadow-balance service before the original exception is
                    // rethrown with its stack.
                    this.ShadowBalanceFail(requestParameter, txnTypeId);
                    throw;
                }
            }
            else
            {
                // The host state is checked before any message is built or the limit is checked.
                CheckNPSCommunicator();
                NPSMessagesAdapter adapter = new NPSMessagesAdapter();
                Common.Message.CubeMessages.ExecuteTransactionReq cubeRequest = new Common.Message.CubeMessages.ExecuteTransactionReq();

                // The acquirer code is left unset when no configuration is cached for the bank.
                BankConfiguration bankConfiguration = CacheManager.Instance.GetBankConfiguration(merchant.BankId.GetValueOrDefault());
                if (bankConfiguration != null)
                {
                    cubeRequest.NPSAcquirerCode = bankConfiguration.NPSECommerceAcquirerCode;
                }

                cubeRequest.MerchantName = merchantName;
                cubeRequest.AcquiringInstID = merchant.AcquirerId;
                cubeRequest.MerchantType = merchant.CategoryCodeId.GetValueOrDefault().ToString();
                cubeRequest.MessageTypeID = (requestParameter.Transaction.TxnTypeId == (int)TransactionType.Sale ||
                        requestParameter.Transaction.TxnTypeId == (int)TransactionType.CompletionRequest) ?
                        MessageTypeConstants.MT0100 : MessageTypeConstants.MT0200;
                // Copied to the response because StoreTransaction chooses the stored type from
                // executeRes.MessageTypeID, using whatever value ConvertFromExternalResponse
                // leaves there.
                executeRes.MessageTypeID = cubeRequest.MessageTypeID;
                cubeRequest.PAN = requestParameter.PAN;
                cubeRequest.ProcessingCode = ProcessingCodeConstants.PC200000;
                cubeRequest.AmountTrxn = SOLRANEX.Utilities.AmountConverter.ConvertToPiaster(requestParameter.Amount, decimalFraction).ToString("0");
                // Seeded with the current millisecond; the result is 0 to 999999, padded to six
                // digits.
                cubeRequest.SystemTraceNr = new Random(DateTime.Now.Millisecond).Next(0, 1000000).ToString("D6");
                cubeRequest.DateExpiration = requestParameter.DateExpiration;
                cubeRequest.CardAcceptorTerminalID = requestParameter.Transaction.TerminalId.ToString("0");
                // Replaces the merchant AcquirerId assigned above; a null value becomes "0".
                cubeRequest.AcquiringInstID = requestParameter.Transaction.AcquirerId.GetValueOrDefault().ToString();
                cubeRequest.CurrencyCodeTrxn = requestParameter.Transaction.CurrencyId.ToString();
                cubeRequest.cvv2 = requestParameter.CVV;
                cubeRequest.PinBlock = requestParameter.PinBlock;
                cubeRequest.ICCardSystemRelatedData = requestParameter.ICCardSystemRelatedData;
                cubeRequest.Track2Data = requestParameter.Track2Data;
                cubeRequest.BankId = merchant.BankId.GetValueOrDefault().ToString();


                // For MT200 messages a configured AcquirerTerminalId is sent; otherwise, or when
                // that value is blank, the numeric TerminalId formatted without decimals is used.
                if (int.Parse(cubeRequest.MessageTypeID) == (int)MessageTypeConstants.MT200 && !string.IsNullOrWhiteSpace(terminal.AcquirerTerminalId))
                {
                    cubeRequest.AcquirerTerminalId = terminal.AcquirerTerminalId;
                }
                else
                {
                    cubeRequest.AcquirerTerminalId = terminal.TerminalId.ToString("0");
                }

                // The adapter turns the internal request into an ISO 8583 message in the Meeza/NPS
                // format; the cast expects an IsoMessageReq back.
                IsoMessageReq isoRequest = (IsoMessageReq)adapter.ConvertToExternalRequest(cubeRequest, MessageFormat.ISO8583Meeza_NPS);

                // Only the encrypted form of the ISO request is logged. The new log entry's parent
                // is the request's CurrentCommunicationLog, and its id replaces requestLogId, so
                // the response log and the stored transaction link to this host entry.
                string encryptedRequest = RC5DataEncryption.EncryptData(isoRequest.ToString());

                requestLogId = LogManager.LogCommunicationMessage(ExternalMessageType: encryptedRequest, MerchantId: merchant.MerchantRefId, TerminalId: terminal.NodeId, ModeId: (int)CommunicationMode.Host, ParentId: requestParameter.CurrentCommunicationLog);

                // Placed after logging but before sending, and outside the try, so a rejected
                // limit never reaches the host and needs no ShadowBalanceFail.
                this.CheckShadowBalanceLimit(requestParameter, txnTypeId);

                ExternalResponseBase response = null;
                try
                {
                    // Waits for the shared communicator's reply; a null result is treated as the
                    // issuer not responding.
                    response = NPSCommunicator.Instance.SendMessage(isoRequest);
                    if (response != null)
                    {
                        string encryptedresponse = RC5DataEncryption.EncryptData(response.ToString());
                        LogManager.LogCommunicationMessageAsync(MerchantId: requestLogId, ExternalMessageType: encryptedresponse);

                        // Fills executeRes from the host reply, including ActionCode and the
                        // fields that StoreTransaction saves.
                        adapter.ConvertFromExternalResponse(response, executeRes);

                        // Any action code other than "00" is a decline. The message adds the
                        // cached response text, or the raw code when none is cached, for example
                        // "declined by NPS, Code: 51".
                        if (executeRes.ActionCode != "00")
                        {
                            string errorMessage = "declined by NPS";
                            string responseMessage = CacheManager.Instance.GetTransactionResponse(executeRes.ActionCode, true);
                            if (!string.IsNullOrWhiteSpace(responseMessage))
                            {
                                errorMessage = string.Format("{0}, {1}", errorMessage, responseMessage);
                            }
                            else
                            {
                                errorMessage = string.Format("{0}, Code: {1}", errorMessage, executeRes.ActionCode);
                            }
                            throw new SOLRANEXBusinessException(errorMessage);
                        }

                        // Stored only after the host approves, so a declined refund leaves no
                        // refund row and the original stays unmarked.
                        string encryptedCardNo = RC5DataEncryption.EncryptData(requestParameter.PAN);
                        trxnId = StoreTransaction(executeRes, requestParameter.Transaction, requestLogId, encryptedCardNo, requestParameter.RefundTransactionDetails, out currenTransaction);
                    }
                    else
                    {
                        throw new SOLRANEXBusinessException(MwServerConstants.IssuerNotResponding);
                    }
                }
                catch (Exception)
                {
                    // As in the offline branch, the shadow-balance failure is reported before the
                    // exception is rethrown.
                    this.ShadowBalanceFail(requestParameter, txnTypeId);
                    throw;
                }
            }


            // Runs only after a transaction was stored in either branch; it is outside both try
            // blocks, so an error here propagates without ShadowBalanceFail.
            ShadowBalanceSuccess(requestParameter, trxnId, txnTypeId);

            responseParameter.Transaction = currenTransaction;
            responseParameter.ExternalTxnId = trxnId.ToString();
            responseParameter.Success = SuccessEnum.Success;

            // Only Amount and Transaction are copied into the job's request, so card data and
            // other request fields are not serialized into the job.
            T notificationRequest = new T
            {
                Amount = requestParameter.Amount,
                Transaction = requestParameter.Transaction
            };
            // Hangfire serializes the arguments and runs the method later on a worker, replacing
            // the null context with the real PerformContext at run time. The job sees the
            // merchant, terminal and transaction only through these arguments.
            BackgroundJob.Enqueue(() => NotificationHandling(notificationRequest, trxnId, txnTypeId, decimalFraction, merchant, terminal, currenTransaction, null));
        }
        /// <summary>
        /// Saves an in-app notification, pushes it to the first merchant profile that has a token,
        /// calls the merchant and aggregator callback URLs when configured, records the combined
        /// callback result on the refund row, and sends the bank notification. Its parameters
        /// shadow the instance fields of the same names, so it works only from what Execute passed.
        /// On any exception it rethrows so that Hangfire retries the job.
        /// </summary>
        public void NotificationHandling(T requestParameter, long trxnId, int txnTypeId, int decimalFraction, Merchant merchant, Terminal terminal, Transaction currenTransaction, Hangfire.Server.PerformContext context)
        {
            try
            {
                UserNotification userNotification = new UserNotification()
                {
                    Date = System.DateTime.Now,
                    TransId = trxnId,
                    From = Convert.ToString(merchant.MerchantId),
                    FromName = merchant.MerchantName,
                    MerchantRefId = merchant.MerchantRefId
                };
                UserProfile userProfile = null;
                // Only one profile receives the push, the first with a non-null FBToken; when
                // there is none, the notification is saved but not pushed.
                userProfile = SOLRANEX.DBHelper.UserProfileDBHelper.GetMerchantUserProfiles(merchant.MerchantRefId).Where(x => x.FBToken != null).FirstOrDefault();
                decimal amount = 0;
                amount = Convert.ToDecimal(requestParameter.Amount);
                Currency currency = CacheManager.Instance.CurrencyList.Where(s => s.Id == Convert.ToInt64(requestParameter.Transaction.CurrencyId)).FirstOrDefault();
                // Builds a format such as N2 for two decimals, so 1234.5 becomes 1,234.50 under a
                // culture with comma grouping; FormatAmount then puts the currency description in
                // front.
                string amountforamt = "N" + decimalFraction;
                // The currency must exist in the cached list; a missing entry throws here and the
                // job is retried.
                userNotification.Message = string.Format(GetNotificationMessage(NotificationMessagesEnum.MERCHANT_APPRVOED_REFUNDED, CUBELang.EN), FormatAmount(string.Format("{0:" + amountforamt + "}", amount), currency.Describtion), requestParameter.Transaction.CardHolderName);
                userNotification.MessageAr = string.Format(GetNotificationMessage(NotificationMessagesEnum.MERCHANT_APPRVOED_REFUNDED, CUBELang.AR), FormatAmount(string.Format("{0:" + amountforamt + "}", amount), currency.DescriptionAr), requestParameter.Transaction.CardHolderName);
                // The recipient is the original transaction's stored card number and cardholder
                // name.
                userNotification.To = requestParameter.Transaction.CardNo;
                userNotification.ToName = requestParameter.Transaction.CardHolderName;
                long notifiId = SOLRANEX.DBHelper.UserNotificationDBHelper.SaveNotification(userNotification);
                if (userProfile != null)
                {
                    // The push channel is the TransactionChannel of the cached type matching
                    // txnTypeId. A language set to anything other than EN gets the Arabic text and
                    // AR; a null language gets English.
                    int channelId = Framework.Manager.CacheManager.Instance.TransactionTypesList.Where(x => x.TransactionTypeId == txnTypeId).FirstOrDefault().TransactionChannel;
                    Manager.PushNotificationManager.NotifyAsync(userProfile.FBToken, channelId,
                            userProfile.Lang != null && userProfile.Lang != CUBELang.EN.ToString() ? userNotification.MessageAr : userNotification.Message,
                            notifiId,
                            userProfile.Lang != null && userProfile.Lang != CUBELang.EN.ToString() ? CUBELang.AR : CUBELang.EN,
                            Convert.ToString(trxnId));
                }
                // Callback status values: 1 when no callback is attempted, 2 once one starts, then
                // replaced by Notifiy's return value. Reported takes the larger of the two, so a
                // merchant result of 3 with the aggregator left at 1 gives 3.
                int txnSuccess = 1;
                int txnAggSuccess = 1;
                // Channel settings are fetched again here because the job does not have the
                // merchantChannel field from validation.
                var resultCallBack = new FetchMerchantChannel().ExecuteOperation(new FetchMerchantChannelReq { Merchant = merchant });
                if (!string.IsNullOrWhiteSpace(resultCallBack.NotifyURL) || !string.IsNullOrWhiteSpace(resultCallBack.AggNotifyURL))
                {

                    if (!string.IsNullOrWhiteSpace(resultCallBack.NotifyURL))
                    {
                        txnSuccess = 2;
                        string secretKey = string.Empty;
                        // A stored secret key is RC4-decrypted before use; without one,
                        // MwServerConstants.TerminalSecretKey is used.
                        if (!string.IsNullOrWhiteSpace(resultCallBack.NotifySecretKey))
                        {
                            secretKey = RC4DataEncryption.DecryptData(resultCallBack.NotifySecretKey);
                        }
                        else
                        {
                            secretKey = MwServerConstants.TerminalSecretKey;
                        }

                        // The payload describes the refund row: SystemReference is its ID,
                        // NetworkReference its retrieval reference, and OriginalTxnId the refunded
                        // transaction's ID when present.
                        NotifyPaymentReq notification = new NotifyPaymentReq()
                        {
                            MerchantId = Math.Floor(merchant.MerchantId).ToString(),
                            TerminalId = Math.Floor(terminal.TerminalId).ToString(),
                            DateTimeLocalTrxn = DateTime.Now.ToString("yyyyMMddHHmmss"),
                            AuthorizationDateTime = currenTransaction.Date.GetValueOrDefault().ToString("yyyyMMddHHmmss"),
                            TxnType = (TransactionTypeLookup)currenTransaction.TxnTypeId,
                            Message = "Approved",
                            PaidThrough = TransactionChannel.API.ToString(),
                            SystemReference = currenTransaction.ID.ToString(),
                            NetworkReference = currenTransaction.ExternalReceiptNo.ToString(),
                            Amount = currenTransaction.Amount.ToString(),
                            Tip = currenTransaction.TipAmount.ToString(),
                            AdditionalFees = currenTransaction.FeeAmount.ToString(),
                            Currency = currenTransaction.CurrencyId.ToString(),
                            PayerAccount = Convert.ToString(merchant.MerchantId),
                            PayerName = merchant.MerchantName,
                            ActionCode = MiGSConstants.SuccessActionCode,
                            SID = terminal.SID,
                            Token = terminal.Token,
                            Status = "Success",
                            OriginalTxnId = currenTransaction.OriginalTxnId.HasValue ? currenTransaction.OriginalTxnId.Value.ToString() : string.Empty
                        };
                        txnSuccess = SendNotificationToMerchant.Notifiy(notification, resultCallBack.NotifyURL, secretKey, merchant.MerchantRefId, terminal.NodeId);
                    }

                    if (!string.IsNullOrWhiteSpace(resultCallBack.AggNotifyURL))
                    {
                        txnAggSuccess = 2;

                        // The aggregator URL and key are copied into NotifyURL and NotifySecretKey
                        // of the fetched object, which is reused for the send below.
                        resultCallBack.NotifyURL = resultCallBack.AggNotifyURL;
                        resultCallBack.NotifySecretKey = resultCallBack.AggNotifySecretKey;

                        string aggsecretKey = string.Empty;
                        if (!string.IsNullOrWhiteSpace(resultCallBack.NotifySecretKey))
                        {
                            aggsecretKey = RC4DataEncryption.DecryptData(resultCallBack.NotifySecretKey);
                        }
                        else
                        {
                            aggsecretKey = MwServerConstants.TerminalSecretKey;
                        }

                        NotifyPaymentReq aggNotification = new NotifyPaymentReq()
                        {
                            MerchantId = Math.Floor(merchant.MerchantId).ToString(),
                            TerminalId = Math.Floor(terminal.TerminalId).ToString(),
                            DateTimeLocalTrxn = DateTime.Now.ToString("yyyyMMddHHmmss"),
                            AuthorizationDateTime = currenTransaction.Date.GetValueOrDefault().ToString("yyyyMMddHHmmss"),
                            TxnType = (TransactionTypeLookup)currenTransaction.TxnTypeId,
                            Message = "Approved",
                            PaidThrough = TransactionChannel.API.ToString(),
                            SystemReference = currenTransaction.ID.ToString(),
                            NetworkReference = currenTransaction.ExternalReceiptNo.ToString(),
                            Amount = currenTransaction.Amount.ToString(),
                            Tip = currenTransaction.TipAmount.ToString(),
                            AdditionalFees = currenTransaction.FeeAmount.ToString(),
                            Currency = currenTransaction.CurrencyId.ToString(),
                            PayerAccount = Convert.ToString(merchant.MerchantId),
                            PayerName = merchant.MerchantName,
                            ActionCode = MiGSConstants.SuccessActionCode,
                            SID = terminal.SID,
                            Token = terminal.Token,
                            Status = "Success",
                            OriginalTxnId = currenTransaction.OriginalTxnId.HasValue ? currenTransaction.OriginalTxnId.Value.ToString() : string.Empty
                        };
                        txnAggSuccess = SendNotificationToMerchant.Notifiy(aggNotification, resultCallBack.NotifyURL, aggsecretKey, merchant.MerchantRefId, terminal.NodeId);
                    }

                    // Reported is written and saved only when at least one callback URL exists;
                    // otherwise the row is left as stored.
                    currenTransaction.Reported = txnSuccess >= txnAggSuccess ? txnSuccess : txnAggSuccess;

                    TransactionDBHelper.SaveTransaction(currenTransaction);
                }
                // Sent on every run that reaches this point, with or without callbacks.
                SOLRANEXOperationBase<Framework.Definitions.RequestBase, Framework.Definitions.ResponseBase>.SendTransactionBankNotification(merchant, terminal,
                    currenTransaction?.Amount.GetValueOrDefault().ToString(), currenTransaction.ExternalReceiptNo, BankNotificationManagementConstants.Refund);
            }
            catch (Exception ex)
            {
                // Reads the job's RetryCount parameter; when it equals 10 the refund is marked
                // ReportedFailed, then the exception is logged and rethrown.
                if (context.GetJobParameter<int>("RetryCount") == 10)
                {
                    TransactionDBHelper.UpdateTransactionReportedState(trxnId, (int)TransactionReportState.ReportedFailed);
                }
                LogManager.LogException(ex, 0);
                throw ex;
            }
        }
        /// <summary>
        /// Tells the shadow-balance service that the refund failed. It sends the same converted
        /// amount, terminal, type and currency as the limit check, plus isShadowBalanceUpdate from
        /// that check, then stores the flag it returns.
        /// </summary>
        private void ShadowBalanceFail(T requestParameter, int txnTypeId)
        {
            // Recomputed from the currency, giving the same value as the field set in
            // ValidateRequest.
            int decimalFraction = CurrencyManagement.GetDecimalFraction(requestParameter.Transaction.CurrencyId);
            ValidateShadowBalance validateShadowBalance = new ValidateShadowBalance();
            ValidateShadowBalanceRes response = validateShadowBalance.ShadowBalanceFail(new ValidateShadowBalanceReq()
            {
                CurrentMerchant = merchant,
                TxnAmount = SOLRANEX.Utilities.AmountConverter.ConvertToPiaster(requestParameter.Amount, decimalFraction).ToString(),
                TerminalId = Convert.ToString(terminal.TerminalId),
                TxnTypeId = txnTypeId,
                CurrencyId = requestParameter.Transaction.CurrencyId,
                IsShadowUpdated = isShadowBalanceUpdate
            });
            isShadowBalanceUpdate = response.IsShadowUpdated;
        }

        /// <summary>
        /// Completes the shadow-balance update for a stored refund. It fetches the MDR value
        /// recorded for trxnId and the acquirer fees for the amount, merchant, bank, type and
        /// currency, then passes the net amount from CalcNetSettlement along with the refund row.
        /// It needs currenTransaction from StoreTransaction, whose CurrencyId it reads.
        /// </summary>
        private void ShadowBalanceSuccess(T requestParameter, long trxnId, int txnTypeId)
        {
            ValidateShadowBalance validateShadowBalance = new ValidateShadowBalance();
            AMSService amsService = new AMSService();
            int decimalFraction = CurrencyManagement.GetDecimalFraction(currenTransaction.CurrencyId);
            decimal? mdrValue = amsService.GetMDRValue(trxnId);
            decimal DEBITamont = AmountConverter.ConvertToPiaster(requestParameter.Amount, decimalFraction);


            ValidateShadowBalanceRes response = validateShadowBalance.ShadowBalanceSuccess(new ValidateShadowBalanceReq()
            {
                TxnAmount = SOLRANEX.Utilities.AmountConverter.ConvertToPiaster(requestParameter.Amount, decimalFraction).ToString(),
                CurrentMerchant = merchant,
                TrxnId = trxnId,
                NetAmount = TransactionManager.CalcNetSettlement(txnTypeId, SOLRANEX.Utilities.AmountConverter.ConvertToPiaster(requestParameter.Amount, decimalFraction), null, null, amsService.GetAcquirerFees(DEBITamont, merchant.MerchantRefId, merchant.BankId.GetValueOrDefault(), txnTypeId, requestParameter.Transaction.CurrencyId), mdrValue, merchant.BankId.GetValueOrDefault()),
                MDRValue = mdrValue,
                TerminalId = Convert.ToString(terminal.TerminalId),
                TxnTypeId = txnTypeId,
                Transaction = currenTransaction,
                CurrencyId = currenTransaction.CurrencyId
            }, false);
            isShadowBalanceUpdate = response.IsShadowUpdated;
        }

        /// <summary>
        /// Asks the shadow-balance service whether the refund amount fits the merchant's limit for
        /// this type and currency. The returned IsShadowUpdated is kept for ShadowBalanceFail, and
        /// an unsuccessful response throws with the service's error message.
        /// </summary>
        private void CheckShadowBalanceLimit(T requestParameter, int txnTypeId)
        {
            ValidateShadowBalance validateShadowBalance = new ValidateShadowBalance();
            ValidateShadowBalanceRes response = validateShadowBalance.ShadowBalanceCheckLimit(new ValidateShadowBalanceReq()
            {
                CurrentMerchant = merchant,
                TxnAmount = (SOLRANEX.Utilities.AmountConverter.ConvertToPiaster(requestParameter.Amount, decimalFraction)).ToString(),
                TerminalId = Convert.ToString(terminal.TerminalId),
                TxnTypeId = txnTypeId,
                CurrencyId = requestParameter.Transaction.CurrencyId
            }, false, false);
            isShadowBalanceUpdate = response.IsShadowUpdated;

            if (!response.Success)
            {
                throw new SOLRANEXBusinessException(response.ErrorMessage);
            }
        }

        /// <summary>
        /// Saves the refund as a new approved transaction, marks the original IsRefunded, enqueues
        /// the NPS details and refund details writes, and logs the response JSON under the
        /// communication log. The stored type comes from MessageTypeID: MT0200 gives
        /// RefundTransactionApproved; otherwise isOfflinePinValid gives RefundOffline, or
        /// Completion when false. Returns the new ID and hands the row back through
        /// currentTransaction.
        /// </summary>
        private long StoreTransaction(ExecuteTransactionRes response, Transaction originalTransaction, long communicationLogId, string encryptedCardNo, RefundTransactionDetails refundTransactionDetails, out Transaction currentTransaction)
        {
            long trxId = 0;
            // The "N" format gives 32 hex digits with no hyphens.
            string receiptToken = Guid.NewGuid().ToString("N");
            Transaction transaction = new Transaction();
            int txnTypeId = 0;

            if (response.MessageTypeID == MessageTypeConstants.MT0200)
            {
                txnTypeId = (int)TransactionType.RefundTransactionApproved;
            }
            else
            {
                txnTypeId = response.isOfflinePinValid ? (int)TransactionType.RefundOffline : (int)TransactionType.Completion;
            }

            transaction.Date = response.DateTime;
            // AmountTrxn holds the converted amount as digits, so Amount is stored in the same
            // units that ValidateRequest compares against.
            transaction.Amount = Convert.ToDecimal(response.AmountTrxn);
            transaction.MerchantId = merchant.MerchantId;
            transaction.MerchantRefId = merchant.MerchantRefId;
            transaction.TerminalId = terminal.TerminalId;
            transaction.TerminalNodeId = terminal.NodeId;
            // short.Parse throws if CurrencyCode is missing or not numeric; offline it is the
            // original currency id.
            transaction.CurrencyId = short.Parse(response.CurrencyCode);
            transaction.ResponseCode = (int)RespCode.Approved;
            transaction.TxnTypeId = txnTypeId;
            transaction.CardNo = originalTransaction.CardNo;
            transaction.CardHolderName = originalTransaction.CardHolderName;
            transaction.MerchantName = response.MerchantName;
            transaction.ExternalReceiptNo = response.RetrievalRefNr;
            transaction.HostRefId = originalTransaction.HostRefId;
            transaction.AcquirerId = originalTransaction.AcquirerId;
            transaction.STAN = response.SystemTraceNr;
            transaction.ReceiptToken = receiptToken;
            transaction.PosConditionCode = response.POSCondCode;
            transaction.IsOfflinePinValid = response.isOfflinePinValid;
            transaction.OriginalTxnId = originalTransaction.ID;
            transaction.AggregatorId = merchant.AggregatorId;

            // When the terminal has several merchant links only the first branch is used; none
            // leaves MerchantBranchId unset.
            TerminalMerchantDetails merchantBranch = TerminalMerchantDBHelper.GetTerminalMerchantByNodeId(terminal.NodeId).FirstOrDefault();
            if (merchantBranch != null)
            {
                transaction.MerchantBranchId = merchantBranch.MerchantBranchId;
            }

            // The save returns the new ID, which the details jobs and the log entry below
            // reference.
            transaction.ID = TransactionDBHelper.SaveTransaction(transaction);

            trxId = transaction.ID;

            currentTransaction = transaction;

            // The original is marked refunded only after the refund row has been saved.
            originalTransaction.IsRefunded = true;
            TransactionDBHelper.SaveTransaction(originalTransaction);

            // Written by a Hangfire job, so the details may appear after this method returns; a
            // blank encrypted card number skips them.
            if (!string.IsNullOrWhiteSpace(encryptedCardNo))
            {
                BackgroundJob.Enqueue(() => SOLRANEX.DBHelper.NPSTransactionDetailsDBHelper.SaveNPSTransactionDetails(new NPSTransactionDetails
                {
                    TransactionId = transaction.ID,
                    EncryptedCardNo = encryptedCardNo,
                    CaptureDate = response.CaptureDate,
                    ExternalReceiptToken = response.ExternalReceiptToken
                }));
            }

            if (refundTransactionDetails != null)
            {
                // The details object's OriginalTxnId is set to the new refund's ID.
                refundTransactionDetails.OriginalTxnId = trxId;
                BackgroundJob.Enqueue(() => SOLRANEX.DBHelper.RefundTransactionDetailsDBHelper.SaveRefundTransactionDetails(refundTransactionDetails));
            }
            long txnId = transaction.ID;
            string notifyURLRequest = JsonConvert.SerializeObject(response);
            // Logs the response JSON with the new transaction ID in the MerchantId argument and
            // the communication log as parent.
            LogManager.LogCommunicationMessage(MerchantId: txnId, ExternalMessageType: notifyURLRequest, ParentId: communicationLogId);

            return trxId;
        }

        protected string FormatAmount(string amount, string currencyCode)
        {
            // Puts the currency text before the amount, so ("1,234.50", "XYZ") gives "XYZ
            // 1,234.50".
            return string.Format("{0} {1}", currencyCode, amount);
        }

        /// <summary>
        /// Reads the message text from the NotificationMessages resources for the language's
        /// culture and returns an empty string when the entry is missing or blank; callers use it
        /// as a string.Format template with the amount and cardholder name.
        /// </summary>
        protected string GetNotificationMessage(NotificationMessagesEnum messageKey, CUBELang lang)
        {
            System.Globalization.CultureInfo culture = GetCulture(lang);
            var message = Common.Constants.Resources.NotificationMessages.ResourceManager.GetObject(messageKey.ToString(), culture);
            return message == null || string.IsNullOrWhiteSpace(message.ToString()) ? string.Empty : message.ToString();
        }
    }
}
