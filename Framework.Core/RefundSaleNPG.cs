/*
 * Processes a refund or a void of an earlier card sale through the NPG host and records the
 * outcome. ValidateRequest runs first and fills the instance fields that Execute needs later:
 * merchant, terminal, merchant channel, decimal fraction, and whether the sale can still be
 * voided. It lets a sale be voided only while its AMS record is unsettled. Execute builds and
 * sends the ISO message and brackets the send with shadow-balance steps: a limit check before
 * sending, a compensation on any failure, and a success update after the new transaction is saved.
 * Merchant, aggregator, push and bank notifications then run later as a Hangfire background job.
 */
using Common.Constants;
using Common.Constants.Resources;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.BalanceManagement;
using Common.Message.CubeMessages;
using Common.Message.Framework.core;
using Common.Message.IntegrationMessages;
using Common.Message.NPGMessages;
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
using System.Globalization;
using System.Linq;
using System.Transactions;
using Transaction = Common.DbPropertyLayer.Transaction;
using TransactionManager = Framework.Manager.TransactionManager;

namespace Framework.Core
{
    /// <summary>
    /// Generic operation over request and response types that derive from the NPG refund messages.
    /// Each instance holds per-request state in fields, so it serves a single request:
    /// ValidateRequest must run before Execute on the same instance.
    /// </summary>
    public class RefundSaleNPG<T, R> : TransformOperationBase<T, R>
         where T : RefundSaleNPGReq, new()
        where R : RefundSaleNPGRes, new()
    {

        #region Variables
        /// <summary>
        /// Id of the refund or void transaction saved by StoreTransaction. Execute returns it as
        /// ExternalTxnId and passes it to the notification job.
        /// </summary>
        private long trxnId = 0;
        /// <summary>
        /// Host request built in two stages: FillDataForNPG sets the merchant and terminal fields,
        /// then Execute sets the card and amount fields.
        /// </summary>
        private ExecuteTransactionReq executeTransactionReq = new ExecuteTransactionReq();
        private Merchant merchant { get; set; }
        private Terminal terminal { get; set; }
        /// <summary>
        /// Records whether the shadow balance was actually changed by the limit check.
        /// ShadowBalanceFail uses it to decide what to undo, and the success and fail steps
        /// overwrite it with their own result.
        /// </summary>
        private bool isShadowBalanceUpdate { get; set; }
        /// <summary>
        /// Set in ValidateRequest when the original sale has an unsettled AMS record. It switches
        /// Execute, and the flag set on the original transaction, from refund to void.
        /// </summary>
        private bool canVoidTransaction = false;
        private FetchMerchantChannelRes merchantChannel { get; set; }
        /// <summary>
        /// Filled by StoreTransaction through its out parameter and then read by
        /// ShadowBalanceSuccess, the response and the notification job.
        /// </summary>
        private Transaction currenTransaction = null;
        /// <summary>
        /// Number of minor-unit digits for the original transaction's currency. It is set in
        /// ValidateRequest and reused for every amount conversion in this operation.
        /// </summary>
        private int decimalFraction = default(int);
        #endregion

        #region Validation

        /// <summary>
        /// Rejects the request, or loads the merchant, terminal, channel and void state that
        /// Execute depends on. Checks run in order and the first failure throws, so later lookups
        /// never run for a bad request.
        /// </summary>
        protected override void ValidateRequest(T requestParameter)
        {
            if (requestParameter.Transaction == null)
            {
                throw new SOLRANEXSystemException(BusinessExceptionConstants.InvalidRequest);
            }


            // The refund amount arrives in major units and is converted to minor units, while the
            // stored Transaction.Amount is compared as already being in minor units. For example,
            // if the conversion gives 1250 and the stored amount is 1000, the refund exceeds the
            // sale and is rejected.
            decimalFraction = CurrencyManagement.GetDecimalFraction(requestParameter.Transaction.CurrencyId);
            decimal? txnAmount = requestParameter.Transaction.Amount;
            decimal currentRefundAmount = AmountConverter.ConvertToPiaster(requestParameter.Amount, decimalFraction);
            // When the stored Amount is null, the lifted comparison is false, so this check does
            // not reject the request.
            if (txnAmount < currentRefundAmount)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidTransactionRefundAmount);
            }


            if (string.IsNullOrWhiteSpace(requestParameter.PAN) || !CardValidation.checkLuhn(requestParameter.PAN))
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidCardNumber);
            }

            bool validRequest = true;
            // Expiry must be exactly four characters. Only the length is checked here, not the
            // content.
            if (string.IsNullOrWhiteSpace(requestParameter.DateExpiration) || requestParameter.DateExpiration.Length != 4)
            {
                validRequest = false;
            }

            if (!validRequest)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidDateExpiration);
            }

            merchant = MerchantDBHelper.GetMerchant(requestParameter.Transaction.MerchantRefId.GetValueOrDefault(), false);
            if (merchant == null)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }


            FetchMerchantChannel fetchMerchantChannelOp = new FetchMerchantChannel();
            // The channel fetched here is what Execute checks for the IsNPG flag.
            merchantChannel = fetchMerchantChannelOp.ExecuteOperation(new FetchMerchantChannelReq
            {
                Merchant = merchant
            });

            //If merchant not supported or blocked.
            BankConfiguration bankConfig = CacheManager.Instance.GetBankConfiguration(merchant.BankId.GetValueOrDefault());
            // The merchant's bank must have both e-commerce and e-commerce NPG enabled. A bank
            // with no configuration is treated the same as a disabled one.
            if (bankConfig == null || !bankConfig.IsEcommerce_NPG || !bankConfig.IsEcommerce)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }

            terminal = TerminalDBHelper.GetTerminal(requestParameter.Transaction.TerminalNodeId.GetValueOrDefault());

            if (terminal == null)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }

            // An AMS record that exists and is not settled means the sale can still be voided.
            // With no record, or a settled one, the request goes ahead as a refund.
            var ams = AMSTransactionsDBHelper.GetAMSTransactionByTxnId(requestParameter.Transaction.ID);

            if (ams != null && !ams.IsSettled)
            {
                canVoidTransaction = true;
            }

            // A void reverses the whole sale. The converted amount must therefore equal the stored
            // amount exactly, so partial amounts are allowed only on the refund path.
            if (canVoidTransaction)
            {
                txnAmount = requestParameter.Transaction.Amount;
                currentRefundAmount = AmountConverter.ConvertToPiaster(requestParameter.Amount, decimalFraction);

                if (txnAmount != currentRefundAmount)
                {
                    throw new SOLRANEXBusinessException(MwServerConstants.InvalidTransactionVoidAmount);
                }
            }
        }

        #endregion

        #region Check Comunicators

        /// <summary>
        /// Guards the send: the NPG listener must be enabled in configuration, and the communicator
        /// must not be logged off and must be both connected and logged in. Each case throws its
        /// own business error.
        /// </summary>
        private void CheckNPGCommunicator()
        {
            if (!SysConfigurationManager.GetConfParamBool(ConfParameterConstants.NPGListnerEnabled))
            {
                throw new SOLRANEXBusinessException("NPG host isn't configured at the system");
            }
            if (NPGCommunicator.Instance.IsLogoff)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.IssuerInoperative);
            }
            else if (!NPGCommunicator.Instance.Isconnected || !NPGCommunicator.Instance.IsLoggedIn)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.NPGNotConnect);
            }
        }

        #endregion

        #region Operation execution methods

        /// <summary>
        /// Sends the refund or void to NPG and persists the result. The communication log rows are
        /// chained: the raw request, then the encrypted ISO request linked to it, then the response
        /// linked to the ISO log.
        /// </summary>
        protected override void Execute(T requestParameter, R responseParameter)
        {
            if (!merchantChannel.IsNPG)
            {
                throw new SOLRANEXBusinessException("The Merchant isn't enabled for NPG");
            }

            long originalCommunicationLogId = 0;

            // The whole client request, including the PAN, is serialized and saved as the first
            // communication log entry. Its id links the later log rows.
            string messageContent = JsonConvert.SerializeObject(requestParameter);
            originalCommunicationLogId = SaveCommunicationLogs(originalCommunicationLogId, requestParameter.ConnectionTypeId, requestParameter.OriginalMessageFormatId, messageContent);


            ExecuteTransactionRes wsResponse = new ExecuteTransactionRes();
            // The same transaction type id drives the shadow-balance calls, the ISO fields and the
            // notification job.
            int txnTypeId = canVoidTransaction ? (int)TransactionTypeLookup.Void : (int)TransactionTypeLookup.Refund;


            CheckNPGCommunicator();

            NPGMessagesAdapter messageAdapter = new NPGMessagesAdapter()
            {
                TransactionTerminal = terminal,
            };
            // Must run before the request is converted below, because it fills the merchant,
            // terminal and acquirer fields of executeTransactionReq.
            FillDataForNPG();


            // Void and refund differ in message type and processing code. Only a void carries the
            // original STAN, RRN and date, so the host can match the sale being reversed.
            executeTransactionReq.MessageTypeID = canVoidTransaction ? MessageTypeConstants.MT1420 : MessageTypeConstants.MT1200;
            executeTransactionReq.PAN = requestParameter.PAN; //pan decrypted
            executeTransactionReq.ProcessingCode = canVoidTransaction ? ProcessingCodeConstants.PC020000 : ProcessingCodeConstants.PC200000;
            // A void sends the original stored amount unchanged, which ValidateRequest checked
            // equals the requested amount. A refund sends the converted request amount formatted
            // with no decimals.
            executeTransactionReq.AmountTrxn = canVoidTransaction ? requestParameter.Transaction.Amount.Value.ToString("0") : AmountConverter.ConvertToPiaster(requestParameter.Amount, decimalFraction).ToString("0");
            Random rn = new Random(DateTime.Now.Millisecond);
            // For a refund, a six-digit zero-padded trace number is drawn from 0 to 999999. For
            // example, 4217 becomes "004217".
            executeTransactionReq.SystemTraceNr = canVoidTransaction ? requestParameter.Transaction.STAN : rn.Next(0, 1000000).ToString("D6");
            executeTransactionReq.RetrievalRefNr = canVoidTransaction ? requestParameter.Transaction.RRN.ToString() : null;
            executeTransactionReq.OrgTranDate = canVoidTransaction ? requestParameter.Transaction.Date : null;
            executeTransactionReq.DateExpiration = requestParameter.DateExpiration;
            executeTransactionReq.CurrencyCodeTrxn = requestParameter.Transaction.CurrencyId.ToString();

            FetchMerchantChannel fetchMerchantChannelOp = new FetchMerchantChannel();
            messageAdapter.MerchantChannel = fetchMerchantChannelOp.ExecuteOperation(new FetchMerchantChannelReq
            {
                Merchant = merchant
            });

            // The adapter converts the filled request into an NPG ISO message. The channel set
            // above is part of the adapter's input.
            IsoMessageReq isoRequestMsg = (IsoMessageReq)messageAdapter.ConvertToExternalRequest(executeTransactionReq, MessageFormat.NPG);

            // The ISO message is RC5-encrypted before logging, so the stored log does not hold the
            // PAN in the clear.
            string messageContentToLog = RC5DataEncryption.EncryptData(isoRequestMsg.ToString());

            int? nodeId = terminal.NodeId;
            int? merchantRefId = merchant.MerchantRefId;
            long currentOriginalMsgLogId = originalCommunicationLogId;
            long isoCommunicationLogId = LogManager.LogCommunicationMessage(null, null, messageContentToLog, null, 0, nodeId, merchantRefId, null, null, 0, null, currentOriginalMsgLogId);

            //New Implementation for redeemptions Limit max Check
            CheckShadowBalanceLimit(requestParameter, txnTypeId);

            IsoMessageRes transactionRes = null;

            // Any failure inside this block, including a decline or a null response, reaches the
            // catch. There the shadow balance is compensated and the exception is rethrown, so
            // nothing is stored.
            try
            {
                transactionRes = NPGCommunicator.Instance.SendMessage(isoRequestMsg);
                if (transactionRes != null)
                {
                    string messageContentResToLog = RC5DataEncryption.EncryptData(transactionRes.ToString());
                    LogManager.LogCommunicationMessageAsync(null, null, null, messageContentResToLog, 0, null, null, null, null, 0, null, isoCommunicationLogId);

                    // Maps the ISO response into wsResponse. StoreTransaction later reads the
                    // amount, currency, RRN, STAN and message type from it.
                    messageAdapter.ConvertFromExternalResponse(transactionRes, wsResponse);

                    // Any action code other than the success code is a decline. The message adds
                    // the cached description for the code when one exists, otherwise the raw code,
                    // e.g. "declined by NPG, Code: 05".
                    if (wsResponse.ActionCode != MiGSConstants.SuccessActionCode)
                    {
                        string exceptionMessage = "declined by NPG";
                        string npgMapedMessage = CacheManager.Instance.GetTransactionResponse(wsResponse.ActionCode, true);

                        if (!string.IsNullOrWhiteSpace(npgMapedMessage))
                        {
                            exceptionMessage = string.Format("{0}, {1}", exceptionMessage, npgMapedMessage);
                        }
                        else
                        {
                            exceptionMessage = string.Format("{0}, Code: {1}", exceptionMessage, wsResponse.ActionCode);
                        }
                        throw new SOLRANEXBusinessException(exceptionMessage);
                    }
                }
                else
                {
                    throw new SOLRANEXBusinessException(MwServerConstants.IssuerNotResponding);
                }
            }
            catch (Exception ex)
            {
                //revue shadowBalance 
                ShadowBalanceFail(requestParameter, txnTypeId);
                throw;
            }



            // Only reached after an approved response. Shadow success runs after the store because
            // it needs the new transaction id and record.
            string encryptedCardNo = RC5DataEncryption.EncryptData(requestParameter.PAN);

            trxnId = StoreTransaction(wsResponse, requestParameter.Transaction, isoCommunicationLogId, encryptedCardNo, requestParameter.RefundTransactionDetails, out currenTransaction);

            ShadowBalanceSuccess(requestParameter, trxnId, txnTypeId);
            //Response to client
            responseParameter.Transaction = currenTransaction;
            responseParameter.ExternalTxnId = trxnId.ToString();
            responseParameter.Success = SuccessEnum.Success;

            // The background job receives a fresh request carrying only Amount and Transaction, so
            // the PAN and expiry are not passed to it.
            T notificationRequest = new T
            {
                Amount = requestParameter.Amount,
                Transaction = requestParameter.Transaction
            };
            // Hangfire serializes the job's arguments when enqueuing, so the job works on copies
            // of merchant, terminal and transaction. The null context is replaced by Hangfire with
            // the real PerformContext when the job runs.
            BackgroundJob.Enqueue(() => NotificationHandling(notificationRequest, trxnId, txnTypeId, decimalFraction, merchant, terminal, currenTransaction, null));

        }

        /// <summary>
        /// Background job run by Hangfire after a successful refund or void. In order, it saves a
        /// user notification, pushes it to a merchant app user, posts to the merchant and
        /// aggregator notify URLs, records the reported state, and sends the bank notification.
        /// </summary>
        public void NotificationHandling(T requestParameter, long trxnId, int txnTypeId, int decimalFraction, Merchant merchant, Terminal terminal, Transaction currenTransaction, Hangfire.Server.PerformContext context)
        {
            try
            {
                UserNotification notification = new UserNotification();
                notification.Date = System.DateTime.Now;
                notification.TransId = trxnId;
                notification.From = Convert.ToString(merchant.MerchantId);
                notification.FromName = merchant.MerchantName;
                notification.MerchantRefId = merchant.MerchantRefId;


                UserProfile userProfile = null;
                var merchantUserProfiles = UserProfileDBHelper.GetMerchantUserProfiles(merchant.MerchantRefId);
                // Only the first merchant user with a push token receives the mobile notification.
                userProfile = merchantUserProfiles.FirstOrDefault(x => x.FBToken != null);

                var terminalUserProfiles = UserProfileDBHelper.GetTerminalUserProfiles(terminal.NodeId);
                UserProfile terminalUserProfile = terminalUserProfiles.FirstOrDefault(x => x.FBToken != null);


                #region  Refund Scenario

                decimal amount;
                amount = default(decimal);
                amount = Convert.ToDecimal(requestParameter.Amount);
                var currency = CacheManager.Instance.CurrencyList.FirstOrDefault(s => s.Id == Convert.ToInt64(requestParameter.Transaction.CurrencyId));
                // Amounts are formatted with as many decimals as the currency uses. For example,
                // with decimalFraction 2 and an amount of 150.5, the format "N2" gives "150.50",
                // which FormatAmount prefixes with the currency description.
                string amountformat = "N" + decimalFraction;
                // English and Arabic texts come from the same resource key in two cultures. An
                // empty resource yields an empty message.
                notification.Message = string.Format(GetNotificationMessage(NotificationMessagesEnum.RefundSaleResMessage, CUBELang.en_us), FormatAmount(string.Format("{0:" + amountformat + "}", amount), currency.Describtion), requestParameter.Transaction.CardHolderName);
                notification.MessageAr = string.Format(GetNotificationMessage(NotificationMessagesEnum.RefundSaleResMessage, CUBELang.ar_eg), FormatAmount(string.Format("{0:" + amountformat + "}", amount), currency.DescriptionAr), requestParameter.Transaction.CardHolderName);
                notification.To = requestParameter.Transaction.CardNo;
                notification.ToName = requestParameter.Transaction.CardHolderName;



                #endregion
                long notificationId = UserNotificationDBHelper.SaveNotification(notification);



                #region MobileApp Notification


                if (userProfile != null)
                {
                    int txnChannel = CacheManager.Instance.TransactionTypesList.Where(x => x.TransactionTypeId == txnTypeId).FirstOrDefault().TransactionChannel;


                    // Arabic text and language are used whenever the profile language is set and
                    // differs from en_us. A null language falls back to English.
                    PushNotificationManager.NotifyAsync(userProfile.FBToken, txnChannel, (userProfile.Lang != null && userProfile.Lang != CUBELang.en_us.ToString()) ? notification.MessageAr : notification.Message, notificationId, (userProfile.Lang != null && userProfile.Lang != CUBELang.en_us.ToString()) ? CUBELang.ar_eg : CUBELang.en_us, Convert.ToString(trxnId));
                }
                #endregion

                #region Notifiy Merchant & Terminal

                // Delivery results for the primary and aggregator posts. Each starts at 1, is set
                // to 2 just before its post and is then replaced by the value returned from
                // Notifiy.
                int notfiyTerminal = 1;
                int notfiyMerchant = 1;


                FetchMerchantChannelRes merchantChannel = new FetchMerchantChannel().ExecuteOperation(new FetchMerchantChannelReq
                {
                    Merchant = merchant
                });

                // Reported state is written only when at least one notify URL is configured. With
                // none, the transaction keeps its stored value.
                if (!string.IsNullOrWhiteSpace(merchantChannel.NotifyURL) || !string.IsNullOrWhiteSpace(merchantChannel.AggNotifyURL))
                {
                    if (!string.IsNullOrWhiteSpace(merchantChannel.NotifyURL))
                    {
                        notfiyTerminal = 2;

                        #region Notify Primary Merchant

                        string secretKey = string.Empty;
                        // A stored notify secret is RC4-decrypted. Without one, the shared
                        // terminal secret key is used.
                        if (!string.IsNullOrWhiteSpace(merchantChannel.NotifySecretKey))
                        {
                            secretKey = RC4DataEncryption.DecryptData(merchantChannel.NotifySecretKey);
                        }
                        else
                        {
                            secretKey = MwServerConstants.TerminalSecretKey;
                        }

                        // The payload reports the new refund or void record. OriginalTxnId links
                        // it back to the sale it reverses.
                        NotifyPaymentReq notifyPaymentReq = new NotifyPaymentReq
                        {
                            MerchantId = Math.Floor(merchant.MerchantId).ToString(),
                            TerminalId = Math.Floor(terminal.TerminalId).ToString(),
                            DateTimeLocalTrxn = DateTime.Now.ToString("yyyyMMddHHmmss"),
                            AuthorizationDateTime = currenTransaction.Date.GetValueOrDefault().ToString("yyyyMMddHHmmss"),
                            TxnType = (TransactionTypeLookup)currenTransaction.TxnTypeId,
                            Message = "Approved",
                            PaidThrough = TransactionChannel.CardPresent.ToString(),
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
                            OriginalTxnId = currenTransaction.OriginalTxnId.HasValue ? currenTransaction.OriginalTxnId.Value.ToString() : string.Empty,
                        };


                        notfiyTerminal = SendNotificationToMerchant.Notifiy(notifyPaymentReq, merchantChannel.NotifyURL, secretKey,  merchant.MerchantRefId, terminal.NodeId,false);

                        #endregion
                    }

                    if (!string.IsNullOrWhiteSpace(merchantChannel.AggNotifyURL))
                    {
                        notfiyMerchant = 2;
                        // The aggregator URL and secret are copied into the freshly fetched
                        // channel object, so the primary-merchant branch above has already used
                        // the merchant's own values.
                        merchantChannel.NotifyURL = merchantChannel.AggNotifyURL;
                        merchantChannel.NotifySecretKey = merchantChannel.AggNotifySecretKey;

                        #region  Notify Agg

                        string aggSecretKey = string.Empty;
                        if (!string.IsNullOrWhiteSpace(merchantChannel.NotifySecretKey))
                        {
                            aggSecretKey = RC4DataEncryption.DecryptData(merchantChannel.NotifySecretKey);
                        }
                        else
                        {
                            aggSecretKey = MwServerConstants.TerminalSecretKey;
                        }

                        NotifyPaymentReq aggNotifyPaymentReq = new NotifyPaymentReq
                        {
                            MerchantId = Math.Floor(merchant.MerchantId).ToString(),
                            TerminalId = Math.Floor(terminal.TerminalId).ToString(),
                            DateTimeLocalTrxn = DateTime.Now.ToString("yyyyMMddHHmmss"),
                            AuthorizationDateTime = currenTransaction.Date.GetValueOrDefault().ToString("yyyyMMddHHmmss"),
                            TxnType = (TransactionTypeLookup)currenTransaction.TxnTypeId,
                            Message = "Approved",
                            PaidThrough = TransactionChannel.CardPresent.ToString(),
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
                            OriginalTxnId = currenTransaction.OriginalTxnId.HasValue ? currenTransaction.OriginalTxnId.Value.ToString() : string.Empty,
                        };

                        notfiyMerchant = SendNotificationToMerchant.Notifiy(aggNotifyPaymentReq, merchantChannel.NotifyURL, aggSecretKey,  merchant.MerchantRefId, terminal.NodeId,false);


                        #endregion


                    }

                    // Stores the larger of the two delivery results. For example, results 1 and 3
                    // give 3, and the record is saved again.
                    currenTransaction.Reported = notfiyTerminal >= notfiyMerchant ? notfiyTerminal : notfiyMerchant;
                    TransactionDBHelper.SaveTransaction(currenTransaction);
                }

                #endregion


                #region Bank Notification

                // Runs whether or not any notify URL is configured, using the refund category.
                SOLRANEXOperationBase<RequestBase, ResponseBase>.SendTransactionBankNotification(merchant, terminal, currenTransaction?.Amount.GetValueOrDefault().ToString(), currenTransaction.ExternalReceiptNo, BankNotificationManagementConstants.Refund);

                #endregion
            }
            catch (Exception e)
            {
                // On the tenth retry the transaction's reported state is set to 3 before the
                // exception is logged and rethrown. Rethrowing fails the job, which lets Hangfire
                // handle it as a failure.
                if (context.GetJobParameter<int>("RetryCount") == 10)
                {
                    TransactionDBHelper.UpdateTransactionReportedState(trxnId, 3);
                }

                LogManager.LogException(e, 0);
                throw e;
            }
        }

        /// <summary>
        /// Compensates the shadow balance after a failed send or decline. It passes the flag from
        /// the limit check so the balance operation knows whether there is a change to undo.
        /// </summary>
        private void ShadowBalanceFail(T requestParameter, int txnTypeId)
        {
            int decimalFraction = CurrencyManagement.GetDecimalFraction(requestParameter.Transaction.CurrencyId);
            ValidateShadowBalance validateBalanceOp = new ValidateShadowBalance();
            ValidateShadowBalanceRes balanceRes = validateBalanceOp.ShadowBalanceFail(new ValidateShadowBalanceReq
            {
                CurrentMerchant = merchant,
                TxnAmount = AmountConverter.ConvertToPiaster(requestParameter.Amount, decimalFraction).ToString(),
                TerminalId = Convert.ToString(terminal.TerminalId),
                TxnTypeId = txnTypeId,
                CurrencyId = requestParameter.Transaction.CurrencyId,
                IsShadowUpdated = isShadowBalanceUpdate
            });
            isShadowBalanceUpdate = balanceRes.IsShadowUpdated;
        }

        /// <summary>
        /// Commits the shadow-balance change for a stored refund or void. The net amount comes from
        /// CalcNetSettlement using the converted amount, the acquirer fees for this bank, type and
        /// currency, and the MDR value looked up for the new transaction id.
        /// </summary>
        private void ShadowBalanceSuccess(T requestParameter, long trxnId, int txnTypeId)
        {
            ValidateShadowBalance validateBalanceOp = new ValidateShadowBalance();
            AMSService amsService = new AMSService();

            // The currency comes from the saved transaction, which StoreTransaction parsed from
            // the host response.
            int decimalFraction = CurrencyManagement.GetDecimalFraction(currenTransaction.CurrencyId);

            decimal? txnMDRValue = amsService.GetMDRValue(trxnId);


            decimal currentRefundAmount = AmountConverter.ConvertToPiaster(requestParameter.Amount, decimalFraction);
            ValidateShadowBalanceReq validateShadowBalanceReq = new ValidateShadowBalanceReq
            {
                TxnAmount = AmountConverter.ConvertToPiaster(requestParameter.Amount, decimalFraction).ToString(),
                CurrentMerchant = merchant,
                TrxnId = trxnId,
                TerminalId = Convert.ToString(terminal.TerminalId),
                TxnTypeId = txnTypeId,
                NetAmount = TransactionManager.CalcNetSettlement(txnTypeId, AmountConverter.ConvertToPiaster(requestParameter.Amount, decimalFraction), null, null,
                                                                amsService.GetAcquirerFees(AmountConverter.ConvertToPiaster(requestParameter.Amount, decimalFraction),
                                                                                           merchant.MerchantRefId,
                                                                                           merchant.BankId.GetValueOrDefault(),
                                                                                           txnTypeId,
                                                                                           requestParameter.Transaction.CurrencyId),
                                                                txnMDRValue,
                                                                merchant.BankId.GetValueOrDefault()),
                MDRValue = txnMDRValue,
                Transaction = currenTransaction,
                CurrencyId = currenTransaction.CurrencyId
            };

            ValidateShadowBalanceRes balanceRes = validateBalanceOp.ShadowBalanceSuccess(validateShadowBalanceReq);
            isShadowBalanceUpdate = balanceRes.IsShadowUpdated;
        }

        /// <summary>
        /// Shadow balance limit check update with shadow if it pass limit 
        /// </summary>
        /// <param name="requestParameter"></param>
        private void CheckShadowBalanceLimit(T requestParameter, int txnTypeId)
        {
            // Checks the converted refund amount against the merchant's shadow-balance limit.
            // IsShadowUpdated is recorded before a failure is thrown, so ShadowBalanceFail sees
            // the state even on rejection.
            ValidateShadowBalance validateBalanceOp = new ValidateShadowBalance();
            ValidateShadowBalanceReq validateShadowBalanceReq = new ValidateShadowBalanceReq
            {
                CurrentMerchant = merchant
            };
            ValidateShadowBalanceRes validateShadowBalanceRes;
            decimal totalRedeemptionAmount = AmountConverter.ConvertToPiaster(requestParameter.Amount, decimalFraction);
            validateShadowBalanceReq.TxnAmount = totalRedeemptionAmount.ToString();
            validateShadowBalanceReq.TerminalId = Convert.ToString(terminal.TerminalId);
            validateShadowBalanceReq.TxnTypeId = txnTypeId;
            validateShadowBalanceReq.CurrencyId = requestParameter.Transaction.CurrencyId;
            validateShadowBalanceRes = validateBalanceOp.ShadowBalanceCheckLimit(validateShadowBalanceReq);
            isShadowBalanceUpdate = validateShadowBalanceRes.IsShadowUpdated;

            if (!validateShadowBalanceRes.Success)
            {
                throw new SOLRANEXBusinessException(validateShadowBalanceRes.ErrorMessage);
            }
        }

        #endregion


        #region store transaction in db

        /// <summary>
        /// Adding transaction and communication log in DB
        /// </summary>
        /// <param name="response"></param>
        /// <param name="originalTransaction"></param>
        /// <param name="communicationLogId"></param>
        /// <param name="encryptedCardNo"></param>
        /// <returns></returns>
        private long StoreTransaction(ExecuteTransactionRes response, Transaction originalTransaction, long communicationLogId, string encryptedCardNo, RefundTransactionDetails refundTransactionDetails, out Transaction currentTransaction)
        {

            // Saves the new refund or void transaction and marks the original sale. It also queues
            // any refund details and logs the host response against the ISO communication log,
            // returning the new id.
            long transactionId = 0;

            // Each transaction gets a new receipt token: a GUID formatted as 32 hexadecimal digits
            // with no hyphens.
            string receiptToken = Guid.NewGuid().ToString("N");
            Transaction trx = new Transaction();
            int txnTypeId;

            // The record's type comes from the response message type: MT1430 is stored as a void
            // and anything else as a refund.
            if (response.MessageTypeID == MessageTypeConstants.MT1430)
            {
                txnTypeId = (int)TransactionTypeLookup.Void;// Void
            }
            else
            {
                txnTypeId = (int)TransactionTypeLookup.Refund; // Refund Request
            }


            trx.Date = DateTime.Now;
            // Amount and currency are taken from the host response rather than the request. The
            // currency code must parse as a short, or short.Parse throws.
            trx.Amount = Convert.ToDecimal(response.AmountTrxn);
            trx.MerchantId = merchant.MerchantId;
            trx.MerchantRefId = merchant.MerchantRefId;
            trx.TerminalId = terminal.TerminalId;
            trx.TerminalNodeId = terminal.NodeId;
            trx.CurrencyId = short.Parse(response.CurrencyCode);
            trx.ResponseCode = 0;
            trx.TxnTypeId = txnTypeId;
            trx.CardNo = originalTransaction.CardNo;
            trx.CardHolderName = originalTransaction.CardHolderName;
            trx.MerchantName = response.MerchantName;
            trx.ExternalReceiptNo = response.RetrievalRefNr;
            trx.HostRefId = originalTransaction.HostRefId;
            trx.AcquirerId = originalTransaction.AcquirerId;
            trx.STAN = response.SystemTraceNr;
            trx.ReceiptToken = receiptToken;
            trx.PosConditionCode = response.POSCondCode;
            trx.IsOfflinePinValid = response.isOfflinePinValid;
            trx.OriginalTxnId = originalTransaction.ID;
            trx.AggregatorId = merchant.AggregatorId;

            // If the terminal has merchant links, the branch is taken from the first one.
            // Otherwise it is left unset.
            TerminalMerchantDetails terminalMerchantDetails = TerminalMerchantDBHelper.GetTerminalMerchantByNodeId(terminal.NodeId).FirstOrDefault();
            if (terminalMerchantDetails != null)
            {
                trx.MerchantBranchId = terminalMerchantDetails.MerchantBranchId;
            }

            // The first save inserts the record and returns its id, which the original sale and
            // the refund details then reference.
            trx.ID = TransactionDBHelper.SaveTransaction(trx);

            transactionId = trx.ID;
            currentTransaction = trx;
            // A refund flags the original sale as refunded. A void leaves the flag false.
            originalTransaction.IsRefunded = (canVoidTransaction)? false: true ;
            TransactionDBHelper.SaveTransaction(originalTransaction); // flag to original transaction

            if (refundTransactionDetails != null)
            {
                // OriginalTxnId on the details is set to the new refund or void id, not the sale's
                // id. The save then runs as a separate background job.
                refundTransactionDetails.OriginalTxnId = transactionId;
                BackgroundJob.Enqueue(() => RefundTransactionDetailsDBHelper.SaveRefundTransactionDetails(refundTransactionDetails));
            }

            // Logs the serialized host response against the new transaction id and the ISO request
            // log entry.
            LogManager.LogCommunicationMessage(null, JsonConvert.SerializeObject(response), null, null, trx.ID, null, null, null, null, 0, null, communicationLogId, null);

            return transactionId;
        }

        #endregion


        #region NPG 
        /// <summary>
        /// Puts the currency text before the amount with a space between, e.g. "&lt;currency&gt;
        /// 150.50".
        /// </summary>
        protected string FormatAmount(string amount, string currencyCode)
        {
            return string.Format("{0} {1}", currencyCode, amount);
        }
        /// <summary>
        /// Looks up a notification template by enum name in the culture for the language. It
        /// returns an empty string when the resource is missing or blank.
        /// </summary>
        protected string GetNotificationMessage(NotificationMessagesEnum messageKey, CUBELang lang)
        {
            CultureInfo culture = GetCulture(lang);
            var msg = NotificationMessages.ResourceManager.GetObject(messageKey.ToString(), culture);
            if (msg != null && !string.IsNullOrWhiteSpace(msg.ToString()))
            {
                return msg.ToString();
            }
            return string.Empty;
        }
        /// <summary>
        /// Fills the merchant and terminal parts of the NPG request. It must run after
        /// ValidateRequest has loaded the merchant and terminal.
        /// </summary>
        private void FillDataForNPG()
        {
            // A blank acquirer terminal id falls back to the internal terminal id formatted with
            // no decimals.
            executeTransactionReq.AcquirerTerminalId = string.IsNullOrWhiteSpace(terminal.AcquirerTerminalId) ? terminal.TerminalId.ToString("0") : terminal.AcquirerTerminalId;
            executeTransactionReq.CardAcceptorBusinessCode = merchant.CategoryCodeId != null ? merchant.CategoryCodeId.GetValueOrDefault().ToString() : null;
            string stateName = string.Empty;
            string countryIso = string.Empty;
            // Missing state or country ids, or ids not found in the cache, leave the name empty.
            // The padding below then fills the field.
            if (merchant.StateId != null)
            {
                var state = CacheManager.Instance.StateList.FirstOrDefault(s => s.Id == merchant.StateId.GetValueOrDefault());

                if (state != null)
                {
                    stateName = state.Name;
                }
            }

            if (merchant.CountryId != null)
            {
                var country = CacheManager.Instance.CountryList.FirstOrDefault(s => s.Id == merchant.CountryId.GetValueOrDefault());

                if (country != null)
                {
                    countryIso = country.Iso;
                }
            }

            // Card acceptor name and location is built from merchant name, state, an empty part
            // and country ISO code, with widths 22, 13, 3 and 2 passed to PadRightExact, 40
            // characters in all.
            string merchantCardAcceptorNameLocation = string.Format("{0}{1}{2}{3}",
                                                                Convert.ToString(merchant.MerchantName).PadRightExact(22, ' '),
                                                                Convert.ToString(stateName).PadRightExact(13, ' '),
                                                                Convert.ToString(string.Empty).PadRightExact(3, ' '),
                                                                Convert.ToString(countryIso).PadRightExact(2, ' '));


            executeTransactionReq.MerchantName = merchantCardAcceptorNameLocation;
            executeTransactionReq.AcquiringInstID = merchant.AcquirerId;

            executeTransactionReq.BankId = merchant.BankId.GetValueOrDefault().ToString();


            // The NPG acquirer code is set only when the bank has a cached configuration.
            // Otherwise it is left unset.
            BankConfiguration bankConf = CacheManager.Instance.GetBankConfiguration(merchant.BankId.GetValueOrDefault());
            if (bankConf != null)
            {
                executeTransactionReq.NPGAcquirerCode = bankConf.NPGECommerceAcquirerCode;
            }
        }

        #endregion

    }
}
