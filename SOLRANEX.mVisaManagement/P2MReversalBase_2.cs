/*
 * Handles an incoming mVisa P2M reversal advice and builds the ISO reply. Execute parses the
 * advice, records it, validates terminal, merchant and bank, and checks that the original approved
 * transaction exists, is not refunded and matches the amount. It then claims the RRN in a static
 * in-process dictionary, reserves and settles shadow balance, stores a reversal transaction, and
 * marks the original refunded. Instance fields carry state between steps:
 * ValidateTerminalWithMerchant sets merchant, terminal and merchantChannel, which StoreTransaction
 * and the shadow-balance methods need, and StoreTransaction sets the card fields used by
 * notifications. Failures still produce a reply, and merchant callbacks and user notifications run
 * on a Hangfire job and a background task.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.BalanceManagement;
using Common.Message.CubeMessages;
using Common.Message.Framework.core;
using Common.Message.IntegrationMessages;
using Common.Message.IntegrationMessages.Invoice;
using Common.Message.mVisaMessages;
using Framework.Core;
using Framework.Manager;
using Hangfire;
using Newtonsoft.Json;
using SOLRANEX.Adapters;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.ISOEngine;
using SOLRANEX.Security;
using SOLRANEX.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CubeMigsMessage = Common.Message.CubeMessages;
using Currency = Common.DbPropertyLayer.Currency;
using Merchant = Common.DbPropertyLayer.Merchant;
using mVisaAccount = Common.DbPropertyLayer.mVisaAccount;
using mVisaOrder = Common.DbPropertyLayer.mVisaOrder;
using mVisaTransaction = Common.DbPropertyLayer.mVisaTransaction;
using QROrder = Common.DbPropertyLayer.QROrder;
using Terminal = Common.DbPropertyLayer.Terminal;
using Transaction = Common.DbPropertyLayer.Transaction;
using TransactionTypes = Common.DbPropertyLayer.TransactionTypes;
using UserNotification = Common.DbPropertyLayer.UserNotification;
using UserProfile = Common.DbPropertyLayer.UserProfile;

namespace SOLRANEX.mVisaManagement
{
    /// <summary>
    /// Abstract base for P2M reversal operations. Derived classes supply MessageTypeID and
    /// ServiceName, and Execute is the entry point called through TransformOperationBase. One
    /// instance holds the state of one advice in its fields, so the fields are only meaningful
    /// within a single Execute call.
    /// </summary>
    public abstract class P2MReversalBase<T, R> : TransformOperationBase<T, R>
        where T : P2MReversalmVisaReq, new()
        where R : P2MReversalmVisaRes, new()
    {
        /// <summary>
        /// Set by ValidateTerminalWithMerchant and passed by value into the Notify job, which reads
        /// its notify URLs and secret keys.
        /// </summary>
        protected FetchMerchantChannelRes merchantChannel;
        /// <summary>
        /// Overwritten from the result of every shadow-balance call. The catch block in Execute
        /// reads it to decide whether the balance must be settled or rolled back.
        /// </summary>
        protected bool isShadowUpdated;
        /// <summary>
        /// The mVisa record whose reference number equals the advice RRN. Its TransactionId links
        /// to the original Transaction, its versions string supplies card data in StoreTransaction,
        /// and RevertPaymentOrderStatus reads its TransactionId.Value.
        /// </summary>
        protected mVisaTransaction mVisaTransaction;
        /// <summary>
        /// Stays 0 until the reversal transaction is stored. The catch block treats 0 as nothing
        /// stored yet, and LogExternalResponse logs this id.
        /// </summary>
        protected long txnId;
        protected QROrder qrOrder;
        /// <summary>
        /// Set by StoreTransaction from the masked card number and passed to both Notify and
        /// NotificationHandling.
        /// </summary>
        private string MaskedCardNo;
        /// <summary>
        /// Holds the trimmed, unmasked card number from the token data. Only the masked form is
        /// written to the transaction.
        /// </summary>
        private string ConsumerPan;
        /// <summary>
        /// Loaded in Execute. UpdateOriginalTxnRefund sets IsRefunded on this same instance and
        /// saves it back.
        /// </summary>
        protected Transaction OriginalTransaction;
        /// <summary>
        /// Backing fields for the two properties below. Assigning through the properties also
        /// records a timestamp.
        /// </summary>
        protected string _ExternalResponse;
        protected string _ExternalRequest;

        #region Setters/Getters

        protected Merchant merchant { get; set; }
        protected Terminal terminal { get; set; }
        /// <summary>
        /// Validation sets this before throwing so that the reply carries a decline code. It is set
        /// to the success code once the reversal is stored. When it is empty, the catch block in
        /// Execute falls back to the success code.
        /// </summary>
        protected string ActionCodeForResponse { get; set; }

        protected virtual string ExternalResponseLogDateTime { get; set; }
        protected virtual string ExternalResponse
        {
            get { return _ExternalResponse; }
            set
            {
                // The time is captured when the value is assigned, not when it is logged. The
                // format is month/day/year with a 12-hour clock, milliseconds and an AM/PM marker.
                ExternalResponseLogDateTime = System.DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt");
                _ExternalResponse = value;
            }
        }

        protected virtual string ExternalRequestLogDateTime { get; set; }
        protected virtual string ExternalRequest
        {
            get { return _ExternalRequest; }
            set
            {
                // Same timestamp capture as ExternalResponse, passed to LogExternalRequest.
                ExternalRequestLogDateTime = System.DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt");
                _ExternalRequest = value;
            }
        }
        #endregion

        /// <summary>
        /// Process-wide set of RRNs whose reversal is in progress, shared by every instance. Keys
        /// matter, and every value is null. All access goes through TryAddAdviceToQueue and
        /// TryRemoveAdviceFromQueue, which lock on the dictionary itself. It only guards against
        /// concurrent advices inside one process.
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, object> ActiveAdviceQueue = new System.Collections.Generic.Dictionary<string, object>();
        /// <summary>
        /// Used both as the exception message for a duplicate advice and as the marker the catch
        /// block compares against. A rejected duplicate therefore does not remove the RRN still
        /// held by the running request.
        /// </summary>
        public static string _transactionReversalInprogress = "TransactionReversalInprogress";
        /// <summary>
        /// Written as the message type of the outbound ISO reply.
        /// </summary>
        protected abstract string MessageTypeID { get; }

        /// <summary>
        /// Encrypted and written to the communication log with the request.
        /// </summary>
        protected abstract string ServiceName { get; }

        /// <summary>
        /// The order of steps matters: the request is logged first, then validated, then the RRN is
        /// claimed, then shadow balance is reserved before the reversal is stored and settled. Any
        /// exception jumps to the catch block, which still builds and returns a reply and undoes or
        /// settles shadow balance. LogExternalResponse runs on both paths.
        /// </summary>
        protected override void Execute(T requestParameter, R responseParameter)
        {
            #region Declartion and Initialization

            // Despite its name, this holds the fields parsed from the incoming ISO advice by
            // ConvertFromExternalResponse.
            CubeMigsMessage.ExecuteTransactionRes responseFromExternalResponse = new CubeMigsMessage.ExecuteTransactionRes();
            MVISAMessagesAdapter mvisaIsoAdapter = new MVISAMessagesAdapter();
            // Becomes the ISO reply. CardAcceptorIDcode and ApprovalCode start empty and stay
            // empty if a failure happens before validation or storage fills them.
            CubeMigsMessage.ExecuteTransactionReq outboundRequest = new CubeMigsMessage.ExecuteTransactionReq()
            {
                CardAcceptorIDcode = string.Empty,
                ApprovalCode = string.Empty
            };
            // Starts as an empty object. The catch block passes it to ShadowBalanceSuccess only
            // when txnId > 0, which is after it has been replaced by the stored record.
            Common.DbPropertyLayer.Transaction transaction = new Common.DbPropertyLayer.Transaction();

            #endregion Declartion and Initialization

            try
            {
                #region Prepare Request

                // Setting ExternalRequest before logging stamps the request time.
                // LogExternalRequest sets CurrCommunicationLog, and every later log call attaches
                // to that entry.
                ExternalRequest = requestParameter.IsoMessage.ToString();
                LogExternalRequest();
                mvisaIsoAdapter.ConvertFromExternalResponse(requestParameter.IsoMessage, responseFromExternalResponse);

                // The advice RRN is saved before any validation, so every received advice is
                // recorded even when it is later rejected.
                DBHelper.mVisaAdviceDBHelper.SavemVisaAdvice(new Common.DbPropertyLayer.mVisaAdvice()
                {
                    RRN = responseFromExternalResponse.RetrievalRefNr,
                    CreationDate = System.DateTime.Now,
                });

                // Most reply fields echo the advice. A few are cross-mapped: FunctionCode also
                // receives AcquirerCode, MsgReasonCode receives POSCondCode, and B60 receives B62.
                outboundRequest.MessageTypeID = MessageTypeID;
                outboundRequest.PAN = responseFromExternalResponse.PAN;
                outboundRequest.ProcessingCode = responseFromExternalResponse.ProcessingCode;
                outboundRequest.AmountTrxn = responseFromExternalResponse.AmountTrxn;
                // The transmission time is formatted as MMddHHmmss, ten digits. It is empty when
                // the advice had no date.
                outboundRequest.DatetimeTransmission = responseFromExternalResponse.DateTime.HasValue ? responseFromExternalResponse.DateTime.Value.ToString("MMddHHmmss") : string.Empty;
                outboundRequest.SystemTraceNr = responseFromExternalResponse.SystemTraceNr;
                outboundRequest.AcquiringInstID = responseFromExternalResponse.AcquirerCode;
                outboundRequest.RetrievalRefNr = responseFromExternalResponse.RetrievalRefNr;
                outboundRequest.CardAcceptorTerminalID = responseFromExternalResponse.CardAcceptorTerminalID;
                outboundRequest.CurrencyCodeTrxn = responseFromExternalResponse.CurrencyCode;
                outboundRequest.DateTimeLocalTrxn = responseFromExternalResponse.DateTimeLocalTrxn;
                outboundRequest.MerchantType = responseFromExternalResponse.MerchantType;
                outboundRequest.MerchantName = responseFromExternalResponse.MerchantName;
                outboundRequest.FunctionCode = responseFromExternalResponse.AcquirerCode;
                // A fixed literal sent unchanged in every reply, whether success or failure.
                outboundRequest.field63 = "& 0000200038! 1600016 mVisa merchant  ";
                outboundRequest.MsgReasonCode = responseFromExternalResponse.POSCondCode;
                outboundRequest.B60 = responseFromExternalResponse.B62;
                outboundRequest.POSEntryMode = responseFromExternalResponse.POSEntryMode;

                #endregion

                #region Validations

                // Sets terminal, merchant and merchantChannel, or throws. Its return value is
                // ignored. This call must precede every step that reads merchant or terminal.
                ValidateTerminalWithMerchant(responseFromExternalResponse);
                outboundRequest.CardAcceptorNameLocation = merchant.MerchantName;
                // The "0" format writes the merchant id as a whole number with no decimal part.
                outboundRequest.CardAcceptorIDcode = merchant.MerchantId.ToString("0");

                #endregion

                #region Checks prior storing txn
                // The advice is matched to the original purchase only by RRN.
                mVisaTransaction = DBHelper.mVisaTransactionDBHelper.GetmVisaTransactionByReferenceNumber(responseFromExternalResponse.RetrievalRefNr);

                if (mVisaTransaction == null)
                {
                    throw new SOLRANEXBusinessException("Original Transaction not found");
                }
                else
                {
                    // A missing TransactionId is passed as 0.
                    OriginalTransaction = DBHelper.TransactionDBHelper.GetTransaction(mVisaTransaction.TransactionId.GetValueOrDefault());

                    if (OriginalTransaction == null)
                    {
                        throw new SOLRANEXBusinessException("Original Transaction not found");
                    }
                    else if (OriginalTransaction.ResponseCode == null || OriginalTransaction.ResponseCode != 0)
                    {
                        throw new SOLRANEXBusinessException("Original Transaction is declined");
                    }
                    else if (OriginalTransaction.IsRefunded)
                    {
                        throw new SOLRANEXBusinessException("Original Transaction already refunded!");
                    }
                    else if (OriginalTransaction.Amount != Convert.ToDecimal(responseFromExternalResponse.AmountTrxn))
                    {
                        throw new SOLRANEXBusinessException("Invalid Reversal Amount");
                    }
                }

                #endregion

                // Claims the RRN. A second concurrent advice for the same RRN fails to add and
                // gets the in-progress exception.
                if (!TryAddAdviceToQueue(responseFromExternalResponse.RetrievalRefNr))
                {
                    throw new SOLRANEXBusinessException(_transactionReversalInprogress);
                }

                // Re-reads the original from the database after the claim. Another reversal may
                // have completed between the first IsRefunded check and the claim, and the cached
                // OriginalTransaction would not show that.
                if (DBHelper.TransactionDBHelper.GetTransaction(mVisaTransaction.TransactionId.GetValueOrDefault())?.IsRefunded == true)
                {
                    throw new SOLRANEXBusinessException("Original Transaction already refunded!");
                }

                #region Shadow Balance

                // The limit check sets isShadowUpdated before it can throw, so the catch block can
                // roll back a balance that was already touched.
                decimal TxnAmount = Convert.ToDecimal(responseFromExternalResponse.AmountTrxn);
                ShdadowBalanceLimit(responseFromExternalResponse, TxnAmount);

                #endregion

                #region Store Transaction
                // Besides saving the row, StoreTransaction enqueues the merchant callback job and
                // sets MaskedCardNo and CardHolderName. The linked original id is recorded on the
                // new row.
                transaction = StoreTransaction(responseFromExternalResponse, outboundRequest.ActionCode, mVisaTransaction.TransactionId);
                txnId = transaction.ID;
                // The approval code returned to the network is the new reversal's transaction id.
                outboundRequest.ApprovalCode = transaction.ID.ToString();
                outboundRequest.ActionCode = MiGSConstants.SuccessActionCode;
                // From here on, a later exception still answers with success, and because txnId >
                // 0 the catch block settles the shadow balance instead of rolling it back.
                ActionCodeForResponse = outboundRequest.ActionCode;

                #endregion

                #region ShadowBalance Success

                ShadowBalanceSuccess(responseFromExternalResponse, transaction);

                #endregion
                // Failures inside are only logged, so a reversal that is already stored is not
                // turned into a decline.
                UpdateOriginalTxnRefund();
                // Releases the RRN on the success path. The catch block releases it on failure.
                TryRemoveAdviceFromQueue(responseFromExternalResponse.RetrievalRefNr);

                // Converts the reply to ISO in mVISA format. The byte buffer is what the caller
                // sends back.
                IsoMessageReq mVisaResponse = (IsoMessageReq)mvisaIsoAdapter.ConvertToExternalRequest(outboundRequest, MessageFormat.mVISA);
                responseParameter.ResponseMessageBuffer = mVisaResponse.MessageBuffer;
                ExternalResponse = mVisaResponse.ToString();

                // Fire-and-forget: the task is never awaited and its exceptions are only logged.
                // It reads MaskedCardNo and CardHolderName from the fields when it runs, after
                // StoreTransaction has set them.
                var notificationTask = Task.Run(() =>
                {
                    try
                    {
                        RevertPaymentOrderStatus(responseFromExternalResponse.RetrievalRefNr);
                        NotificationHandling(responseFromExternalResponse, transaction.ID, MaskedCardNo, CardHolderName, TransactionTypeLookup.Reversal);
                    }
                    catch (Exception ex)
                    {
                        LogManager.LogException(ex, CurrCommunicationLog);
                    }
                });

            }
            catch (Exception ex)
            {
                // The nested try means a failure while building the error reply is only logged. In
                // that case no ResponseMessageBuffer is set here.
                try
                {
                    LogManager.LogException(ex, CurrCommunicationLog);
                    // A duplicate advice must not remove the RRN claimed by the request that is
                    // still running. Every other failure releases it.
                    if (ex.Message != _transactionReversalInprogress)
                    {
                        TryRemoveAdviceFromQueue(responseFromExternalResponse.RetrievalRefNr);
                    }

                    // For example, maintenance mode sets "96" and the reply carries "96". An
                    // "Original Transaction not found" exception leaves the field empty, so the
                    // reply carries the success code.
                    if (!string.IsNullOrWhiteSpace(ActionCodeForResponse))
                    {
                        outboundRequest.ActionCode = ActionCodeForResponse;
                    }
                    else
                    {
                        outboundRequest.ActionCode = MiGSConstants.SuccessActionCode;
                    }

                    // Shadow balance is settled only when a reversal row exists and the reply is
                    // success. Otherwise the reservation is rolled back through
                    // ShadowBalanceFaild.
                    if (isShadowUpdated)
                    {
                        if (txnId > 0 && outboundRequest.ActionCode == MiGSConstants.SuccessActionCode)
                        {
                            ShadowBalanceSuccess(responseFromExternalResponse, transaction);
                        }
                        else
                        {
                            ShadowBalanceFaild(responseFromExternalResponse);
                        }
                    }

                    // A declined record is stored only when merchant and terminal were resolved,
                    // because StoreTransaction dereferences both. The reply must also be a decline
                    // with nothing stored yet. The null-conditional is needed because the mVisa
                    // record may never have been loaded. A failure here is logged and the reply is
                    // still built.
                    if (merchant != null && terminal != null && !outboundRequest.ActionCode.Equals(MiGSConstants.SuccessActionCode) && txnId == 0)
                    {
                        try
                        {
                            transaction = StoreTransaction(responseFromExternalResponse, outboundRequest.ActionCode, mVisaTransaction?.TransactionId);
                        }
                        catch (Exception e1)
                        {
                            LogManager.LogException(e1, CurrCommunicationLog);
                        }
                    }

                    // The reply is built whether or not the steps above succeeded.
                    IsoMessageReq mmmResponse = (IsoMessageReq)mvisaIsoAdapter.ConvertToExternalRequest(outboundRequest, MessageFormat.mVISA);
                    responseParameter.ResponseMessageBuffer = mmmResponse.MessageBuffer;
                    ExternalResponse = mmmResponse.ToString();
                }
                catch (Exception e)
                {
                    LogManager.LogException(e, CurrCommunicationLog);
                }
            }
            // Runs on both paths. terminal and merchant may still be null if validation failed
            // early.
            LogExternalResponse();
        }

        /// <summary>
        /// Runs its checks in order and throws at the first failure, so later fields stay unset. It
        /// sets terminal, merchant and merchantChannel as it goes, and returns true only when every
        /// check passes. Two failures set ActionCodeForResponse first so the reply carries a
        /// specific code.
        /// </summary>
        protected bool ValidateTerminalWithMerchant(CubeMigsMessage.ExecuteTransactionRes request)
        {
            #region Check if system is on Maintenance mode

            bool Mode;
            var modeConf = SysConfigurationManager.GetMaintenanceMode();
            // Maintenance applies only when the parameter exists and parses as true. A missing or
            // non-boolean value means normal operation.
            if (modeConf != null && bool.TryParse(modeConf.ParamValue, out Mode) && Mode == true)
            {
                ActionCodeForResponse = "96";
                throw new SOLRANEXBusinessException(GetErrorMessage(ErrorMessagesEnum.SystemUnderMaintenance, RequestLanguage));
            }

            #endregion

            string PAN = request.PAN;

            #region Validate request on system level

            // The advice's PAN field identifies the receiving merchant's mVisa account, which in
            // turn locates the terminal.
            if (string.IsNullOrWhiteSpace(PAN))
            {
                throw new SOLRANEXSystemException("Invalid merchant mVisa account Id");
            }

            // The stored account id is encrypted, so the lookup compares encrypted forms. It
            // relies on the same PAN always encrypting to the same value.
            string EncryptedmVisaAccountId = RC4DataEncryption.EncryptData(PAN);
            terminal = TerminalDBHelper.GetTerminalBymVisaAccountId(EncryptedmVisaAccountId);
            // The terminal must be flagged for mVisa and not suspended for mVisa.
            if (terminal == null || terminal.IsMVisa == false || terminal.SuspendmVisa)
            {
                throw new SOLRANEXSystemException("Invalid terminal");
            }

            var nodes = TerminalMerchantDBHelper.GetTerminalMerchantByNodeId(terminal.NodeId);
            if (nodes == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.TerminalNotMerchant);
            }

            // Only the primary merchant link is accepted. An empty list gives null and the same
            // error.
            var trminalMerchant = nodes.FirstOrDefault(tm => tm.IsPrimary);
            if (trminalMerchant == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.TerminalNotMerchant);
            }

            merchant = MerchantDBHelper.GetMerchant(trminalMerchant.MerchantRefId);
            if (merchant == null)
            {
                throw new SOLRANEXSystemException("Invalid merchant");
            }

            FetchMerchantChannel fetchMerchantChannel = new FetchMerchantChannel();
            merchantChannel = fetchMerchantChannel.ExecuteOperation(new FetchMerchantChannelReq { Merchant = merchant });
            if (!merchantChannel.IsmVisa)
            {
                throw new SOLRANEXBusinessException("Invalid merchant");
            }

            var bankConfig = CacheManager.Instance.GetBankConfiguration(merchant.BankId.GetValueOrDefault());
            // The bank configuration must enable both DigQR and DigQR mVisa.
            if (bankConfig == null || bankConfig.DigQR_IsmVisa == false || bankConfig.IsDigQR == false)
            {
                throw new SOLRANEXBusinessException("Invalid Bank");
            }

            CheckActivityMerchantAndTerminal merchantCheck = new CheckActivityMerchantAndTerminal();
            // Activity is checked for the QR channel. A failure sets action code "03" before
            // throwing.
            CheckActivityMerchantAndTerminalRes checkActivityMerchantAndTerminalRes = merchantCheck.ExecuteOperation(new CheckActivityMerchantAndTerminalReq { CurrentMerchant = merchant, CurrentTerminal = terminal, CheckForChannel = TransactionChannel.QR });
            if (!checkActivityMerchantAndTerminalRes.IsValid)
            {
                ActionCodeForResponse = "03";
                throw new SOLRANEXBusinessException(GetErrorMessage(ErrorMessagesEnum.TerminalOrMerchantSuspended, RequestLanguage));
            }

            #endregion

            return true;
        }

        /// <summary>
        /// Creates the communication log entry for this advice and keeps its handle in
        /// CurrCommunicationLog. The request text and service name are encrypted before logging.
        /// Logging failures are only recorded and never stop processing.
        /// </summary>
        protected virtual void LogExternalRequest()
        {
            try
            {
                CurrCommunicationLog = LogManager.LogCommunicationMessage(null, null, !string.IsNullOrWhiteSpace(ExternalRequest) ? RC5DataEncryption.EncryptData(ExternalRequest) : null, null, 0,
                                           null, null, 1, 37, 0, DateTime.Now.ToString(), 0, RC5DataEncryption.EncryptData(ServiceName),
                                           null, null, ExternalRequestLogDateTime);
            }
            catch (Exception ex)
            {
                Framework.Manager.LogManager.LogException(ex);
            }
        }

        /// <summary>
        /// Builds and saves a reversal Transaction linked to the original through OriginalTxnId,
        /// then enqueues the Notify job. Requires merchant and terminal to be set.
        /// </summary>
        protected Transaction StoreTransaction(CubeMigsMessage.ExecuteTransactionRes response, string actionCode, long? originalTxnId)
        {
            long referenceNumber = 0;

            Transaction transaction = new Transaction();
            transaction.Date = DateTime.Now;
            transaction.Amount = Convert.ToDecimal(response.AmountTrxn);
            transaction.MerchantId = merchant.MerchantId;
            transaction.MerchantRefId = merchant.MerchantRefId;
            transaction.TerminalId = terminal.TerminalId;
            transaction.TerminalNodeId = terminal.NodeId;
            // The currency code must be numeric and fit a short, or this throws.
            transaction.CurrencyId = short.Parse(response.CurrencyCode);
            // The action code string becomes the stored response code, for example "05" becomes 5.
            // Notify and the merchant callback treat 0 as approved.
            transaction.ResponseCode = Convert.ToInt32(actionCode);
            transaction.TxnTypeId = (int)TransactionTypeLookup.Reversal;
            transaction.MerchantName = response.MerchantName;
            transaction.ExternalReceiptNo = response.RetrievalRefNr;
            transaction.AggregatorId = merchant.AggregatorId;
            transaction.OriginalTxnId = originalTxnId;
            // Card data comes from the tokens in the mVisa record's versions string. Q2 token data
            // is preferred, and P2P token data is the fallback.
            if (mVisaTransaction != null && !string.IsNullOrWhiteSpace(mVisaTransaction.versions))
            {
                List<Token> tokens = TokenParser.GetAllTokens(mVisaTransaction.versions);
                P2PTokenData p2PTokenData = TokenParser.GetQ2TokenData(tokens);
                if (p2PTokenData == null)
                {
                    p2PTokenData = TokenParser.GetP2PTokenData(tokens);
                }

                if (p2PTokenData != null)
                {
                    if (!string.IsNullOrWhiteSpace(p2PTokenData.CardNumber))
                    {
                        p2PTokenData.CardNumber = p2PTokenData.CardNumber.Trim();
                        ConsumerPan = p2PTokenData.CardNumber;
                        // Only the masked card number is stored on the transaction.
                        transaction.CardNo = ConsumerPan?.MaskCard();
                    }
                    transaction.CardHolderName = p2PTokenData.Name;
                    CardHolderName = p2PTokenData.Name;
                }
            }
            // When no token data was found, both fields take whatever the transaction holds, so
            // CardHolderName can be reset to null here.
            MaskedCardNo = transaction.CardNo;
            CardHolderName = transaction.CardHolderName;
            // Takes the first terminal-merchant link for the node, not specifically the primary
            // one.
            var trminalMerchant = TerminalMerchantDBHelper.GetTerminalMerchantByNodeId(terminal.NodeId).FirstOrDefault();

            if (trminalMerchant != null)
            {
                transaction.MerchantBranchId = trminalMerchant.MerchantBranchId;
            }

            // SaveTransaction returns the new id, which later steps use as txnId, approval code
            // and system reference.
            transaction.ID = TransactionDBHelper.SaveTransaction(transaction);
            referenceNumber = transaction.ID;

            // Hangfire serializes these arguments and runs Notify later on a worker. The null
            // PerformContext is replaced by Hangfire's own context at execution. Notify therefore
            // works from its arguments rather than this instance's fields.
            BackgroundJob.Enqueue(() => this.Notify(response, referenceNumber, transaction, merchant, terminal, merchantChannel, MaskedCardNo, null));

            return transaction;
        }

        /// <summary>
        /// Posts the reversal result to the merchant URL and the aggregator URL when each is
        /// configured. It then stores the higher delivery level in transaction.Reported and saves
        /// it. Exceptions are rethrown so that Hangfire retries the job.
        /// </summary>
        public void Notify(CubeMigsMessage.ExecuteTransactionRes response, long referenceNumber, Transaction transaction, Merchant merchant, Terminal
                terminal, FetchMerchantChannelRes merchantChannel, string MaskedCardNo, Hangfire.Server.PerformContext context)
        {
            // When neither URL is set, nothing is sent and Reported is left unchanged.
            bool doNotify = (!string.IsNullOrWhiteSpace(merchantChannel.NotifyURL) || !string.IsNullOrWhiteSpace(merchantChannel.AggNotifyURL));
            // Each level starts at 1, rises to 2 before a send is attempted, and is then replaced
            // by the value Notifiy returns.
            int merchantNotifyLevel = 1;
            int aggregatorNotifyLevel = 1;
            if (doNotify)
            {
                try
                {
                    if (!string.IsNullOrWhiteSpace(merchantChannel.NotifyURL))
                    {
                        merchantNotifyLevel = 2;
                        string notifyKey = string.Empty;
                        if (!string.IsNullOrWhiteSpace(merchantChannel.NotifySecretKey))
                        {
                            // A stored secret is decrypted before use. Without one, the shared
                            // terminal secret key is used.
                            notifyKey = RC4DataEncryption.DecryptData(merchantChannel.NotifySecretKey);
                        }
                        else
                        {
                            notifyKey = MwServerConstants.TerminalSecretKey;
                        }

                        NotifyPaymentReq notifyPaymentReq = new NotifyPaymentReq();
                        notifyPaymentReq.MerchantId = merchant.MerchantId.ToString("0");
                        notifyPaymentReq.TerminalId = terminal.TerminalId.ToString("0");
                        notifyPaymentReq.TxnType = TransactionTypeLookup.Reversal;
                        notifyPaymentReq.DateTimeLocalTrxn = DateTime.Now.ToString("yyyyMMddHHmmss");
                        notifyPaymentReq.AuthorizationDateTime = transaction.Date.GetValueOrDefault().ToString("yyyyMMddHHmmss");
                        notifyPaymentReq.Message = (transaction.ResponseCode == 0) ? "Approved" : "Declined";
                        notifyPaymentReq.PaidThrough = TransactionChannel.QR.ToString();
                        notifyPaymentReq.SystemReference = referenceNumber.ToString();
                        notifyPaymentReq.NetworkReference = response.RetrievalRefNr;
                        notifyPaymentReq.Amount = response.AmountTrxn;
                        notifyPaymentReq.Tip = (transaction.TipAmount.GetValueOrDefault()).ToString();
                        notifyPaymentReq.Currency = response.CurrencyCode;
                        notifyPaymentReq.PayerAccount = MaskedCardNo;
                        notifyPaymentReq.Status = transaction.ResponseCode == 0 ? "Success" : "Failed";
                        notifyPaymentReq.ActionCode = transaction.ResponseCode == 0 ? MiGSConstants.SuccessActionCode : transaction.ResponseCode.ToString();
                        notifyPaymentReq.SID = terminal.SID;
                        notifyPaymentReq.Token = terminal.Token;

                        merchantNotifyLevel = SendNotificationToMerchant.Notifiy(notifyPaymentReq, merchant.NotifyURL, notifyKey,
                            merchant.MerchantRefId, terminal.NodeId);
                    }

                    if (!string.IsNullOrWhiteSpace(merchantChannel.AggNotifyURL))
                    {
                        aggregatorNotifyLevel = 2;
                        // The channel object is reused for the aggregator: its URL and key are
                        // copied over the merchant ones, so after this block merchantChannel holds
                        // the aggregator values.
                        merchantChannel.NotifyURL = merchantChannel.AggNotifyURL;
                        merchantChannel.NotifySecretKey = merchantChannel.AggNotifySecretKey;

                        string notifyKey = string.Empty;
                        if (!string.IsNullOrWhiteSpace(merchantChannel.NotifySecretKey))
                        {
                            notifyKey = RC4DataEncryption.DecryptData(merchantChannel.NotifySecretKey);
                        }
                        else
                        {
                            notifyKey = MwServerConstants.TerminalSecretKey;
                        }

                        NotifyPaymentReq notifyPaymentReq = new NotifyPaymentReq();
                        // Math.Floor drops any fractional part before the id is written as text.
                        notifyPaymentReq.MerchantId = Math.Floor(merchant.MerchantId).ToString();
                        notifyPaymentReq.TerminalId = Math.Floor(terminal.TerminalId).ToString();
                        notifyPaymentReq.DateTimeLocalTrxn = DateTime.Now.ToString("yyyyMMddHHmmss");
                        notifyPaymentReq.AuthorizationDateTime = transaction.Date.GetValueOrDefault().ToString("yyyyMMddHHmmss");
                        notifyPaymentReq.Message = (transaction.ResponseCode == 0) ? "Approved" : "Declined";
                        notifyPaymentReq.PaidThrough = TransactionChannel.QR.ToString();
                        notifyPaymentReq.SystemReference = referenceNumber.ToString();
                        notifyPaymentReq.NetworkReference = response.RetrievalRefNr;
                        notifyPaymentReq.Amount = response.AmountTrxn;
                        notifyPaymentReq.Tip = (transaction.TipAmount.GetValueOrDefault()).ToString();
                        notifyPaymentReq.Currency = response.CurrencyCode;
                        notifyPaymentReq.Status = transaction.ResponseCode == 0 ? "Success" : "Failed";
                        notifyPaymentReq.PayerAccount = MaskedCardNo;
                        notifyPaymentReq.ActionCode = transaction.ResponseCode == 0 ? MiGSConstants.SuccessActionCode : transaction.ResponseCode.ToString();
                        notifyPaymentReq.SID = terminal.SID;
                        notifyPaymentReq.Token = terminal.Token;

                        aggregatorNotifyLevel = SendNotificationToMerchant.Notifiy(notifyPaymentReq, merchantChannel.NotifyURL, notifyKey,
                            merchant.MerchantRefId, terminal.NodeId);
                    }

                    // Reported takes the larger of the two levels. For example, merchant 2 and
                    // aggregator 1 give 2.
                    transaction.Reported = (merchantNotifyLevel >= aggregatorNotifyLevel) ? merchantNotifyLevel : aggregatorNotifyLevel;
                    TransactionDBHelper.SaveTransaction(transaction);
                }
                catch (Exception ex)
                {
                    // On the tenth retry, as counted by Hangfire's RetryCount job parameter, the
                    // transaction's reported state is set to 3 before the exception is rethrown.
                    if (context.GetJobParameter<int>("RetryCount") == 10)
                    {
                        TransactionDBHelper.UpdateTransactionReportedState(referenceNumber, 3);
                    }
                    LogManager.LogException(ex, CurrCommunicationLog);
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Asks the shadow-balance service whether the reversal amount fits the limit. The flag is
        /// stored before the success check, so the catch block in Execute knows the balance was
        /// touched even when this throws.
        /// </summary>
        protected void ShdadowBalanceLimit(CubeMigsMessage.ExecuteTransactionRes request, decimal TxnAmount)
        {
            ValidateShadowBalance callShadowBalanceLimit = new ValidateShadowBalance();
            ValidateShadowBalanceRes result = callShadowBalanceLimit.ShadowBalanceCheckLimit(new ValidateShadowBalanceReq()
            {
                CurrentMerchant = merchant,
                TxnAmount = TxnAmount.ToString(),
                TerminalId = Convert.ToString(terminal.TerminalId),
                TxnTypeId = (int)TransactionTypeLookup.Reversal,
                CurrencyId = Convert.ToInt32(request.CurrencyCode),
            });
            isShadowUpdated = result.IsShadowUpdated;

            if (!result.Success)
            {
                throw new SOLRANEXBusinessException(result.ErrorMessage);
            }
        }

        /// <summary>
        /// Settles the shadow balance for the stored reversal. It fetches the MDR value and
        /// acquirer fees for the amount, merchant, bank, type and currency, and computes the net
        /// settlement amount with TransactionManager. It then submits these with the transaction
        /// id. The amount goes through Convert.ToInt64 before being sent as text.
        /// </summary>
        protected void ShadowBalanceSuccess(CubeMigsMessage.ExecuteTransactionRes responseFromExternalResponse, Transaction transaction)
        {
            ValidateShadowBalance shadowBlance = new ValidateShadowBalance();
            AMSService _aMSService = new AMSService();
            int TxnTypeId = (int)TransactionTypeLookup.Reversal;
            Nullable<decimal> MDRValue = _aMSService.GetMDRValue(transaction.ID);

            var req = new ValidateShadowBalanceReq()
            {
                CurrentMerchant = merchant,
                TxnAmount = Convert.ToInt64(responseFromExternalResponse.AmountTrxn).ToString(),
                TrxnId = transaction.ID,
                TerminalId = Convert.ToString(terminal.TerminalId),
                TxnTypeId = TxnTypeId,
                NetAmount = TransactionManager.CalcNetSettlement(TxnTypeId, Convert.ToDecimal(responseFromExternalResponse.AmountTrxn), null, null, _aMSService.GetAcquirerFees(Convert.ToDecimal(responseFromExternalResponse.AmountTrxn), merchant.MerchantRefId, merchant.BankId.GetValueOrDefault(), TxnTypeId, Convert.ToInt32(responseFromExternalResponse.CurrencyCode)), MDRValue, merchant.BankId.GetValueOrDefault()),
                MDRValue = MDRValue,
                Transaction = transaction,
                CurrencyId = Convert.ToInt32(responseFromExternalResponse.CurrencyCode),
            };

            ValidateShadowBalanceRes result = shadowBlance.ShadowBalanceSuccess(req);

            isShadowUpdated = result.IsShadowUpdated;
        }

        /// <summary>
        /// Rolls back a shadow-balance update after a failure. It passes the current flag to the
        /// service and stores the flag it returns.
        /// </summary>
        protected void ShadowBalanceFaild(CubeMigsMessage.ExecuteTransactionRes responseFromExternalResponse)
        {
            ValidateShadowBalance callShadowBalanceLimit = new ValidateShadowBalance();
            ValidateShadowBalanceRes result = callShadowBalanceLimit.ShadowBalanceFail(new ValidateShadowBalanceReq()
            {
                CurrentMerchant = merchant,
                TxnAmount = responseFromExternalResponse.AmountTrxn,
                TerminalId = Convert.ToString(terminal.TerminalId),
                TxnTypeId = (int)TransactionTypeLookup.Reversal,
                IsShadowUpdated = isShadowUpdated,
                CurrencyId = Convert.ToInt32(responseFromExternalResponse.CurrencyCode),
            });

            isShadowUpdated = result.IsShadowUpdated;
        }

        /// <summary>
        /// Completes the log entry created by LogExternalRequest, found through
        /// CurrCommunicationLog. It adds the encrypted reply, the transaction id, and the node and
        /// merchant ids when they are known. Failures are only logged.
        /// </summary>
        protected void LogExternalResponse()
        {
            try
            {
                LogManager.LogCommunicationMessage(null, null, null, !string.IsNullOrWhiteSpace(ExternalResponse) ? RC5DataEncryption.EncryptData(ExternalResponse) : null, txnId,
                                                   terminal?.NodeId, merchant?.MerchantRefId, null, null, 0, null, CurrCommunicationLog,
                                                   null, null, null, null, ExternalResponseLogDateTime);
            }
            catch (Exception ex)
            {
                Framework.Manager.LogManager.LogException(ex, CurrCommunicationLog);
            }
        }

        /// <summary>
        /// Runs in the background task after a reversal. It finds the QR order tied to the original
        /// transaction, makes its mVisa order number Available again, and detaches the transaction
        /// from the QR order. When the order has an external id, it reports the status change to
        /// the invoice cloud with the RRN as payment reference. Every error, including a missing
        /// TransactionId, is only logged.
        /// </summary>
        protected void RevertPaymentOrderStatus(string referenceNumber)
        {
            try
            {
                qrOrder = QROrderDBHelper.GetQROrderByTransactionId(this.mVisaTransaction.TransactionId.Value);
                if (qrOrder != null)
                {
                    mVisaOrder mVisaOrder = mVisaOrderDBHelper.GetmVisaOrder(qrOrder.mVisaOrderId.GetValueOrDefault());
                    if (mVisaOrder != null)
                    {
                        mVisaOrder.mVisaTransactionId = null;
                        mVisaOrder.Status = (int)(Framework.Core.mVisa.OrderNumberStatus.Available);
                        mVisaOrderDBHelper.SavemVisaOrder(mVisaOrder);
                    }

                    qrOrder.TransactionId = null;
                    QROrderDBHelper.SaveQROrder(qrOrder);

                    if (!string.IsNullOrWhiteSpace(qrOrder.OrderId))
                    {
                        ConfirmPaymentOrderExternalReq confirmPaymentOrderReq = new ConfirmPaymentOrderExternalReq();
                        confirmPaymentOrderReq.OrderId = qrOrder.OrderId;
                        confirmPaymentOrderReq.BraroNiaTxnSource = ((int)Common.Constants.BraroNiaTransactionSource.MWS).ToString();
                        confirmPaymentOrderReq.PaymentRefNumber = referenceNumber;
                        string requestLog = JsonConvert.SerializeObject(confirmPaymentOrderReq);

                        ConfirmPaymentOrderExternalRes confirmPaymentOrderRes = InvoiceCloudCommunicator.Instance.SendRequest<ConfirmPaymentOrderExternalRes>(
                            confirmPaymentOrderReq, InvoiceCloudCommunicatorServices.UpdatePaymentOrderStatus, RequestLanguage);

                        // A null or unsuccessful reply throws and is logged below. The local order
                        // changes saved above are kept.
                        if (confirmPaymentOrderRes == null || !confirmPaymentOrderRes.Success)
                        {
                            throw new SOLRANEXSystemException(confirmPaymentOrderRes?.Message ?? MwServerConstants.ServerConnectionError);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Framework.Manager.LogManager.LogException(ex, CurrCommunicationLog);
            }
        }
        /// <summary>
        /// Set in StoreTransaction and read by the background notification task.
        /// </summary>
        private string CardHolderName = string.Empty;

        /// <summary>
        /// Saves one English and Arabic notification for the reversal. It then pushes it to the
        /// first merchant user and the first terminal user that have a push token. Any failure is
        /// logged, and nothing is retried.
        /// </summary>
        private void NotificationHandling(CubeMigsMessage.ExecuteTransactionRes responseFromExternalResponse, long transactionId, string CardNo, string CardHolderName, TransactionTypeLookup transactionType)
        {
            try
            {
                // The cached transaction type decides between the refund and reversal message
                // templates.
                bool isRefund = CacheManager.Instance.TransactionTypesList.Where(x => x.TransactionTypeId == (int)transactionType).FirstOrDefault().IsRefund;
                Currency currencyDecimal = CacheManager.Instance.CurrencyList.FirstOrDefault(s => s.Id == Convert.ToInt64(responseFromExternalResponse.CurrencyCode));
                mVisaAccount destinationmVisaAccount = mVisaAccountDBHelper.GetmVisaAccount(terminal.mVisaAccountId.Value);
                UserNotification userNotification = new UserNotification();
                userNotification.Date = System.DateTime.Now;
                userNotification.TransId = transactionId;
                userNotification.From = CardNo;
                userNotification.FromName = CardHolderName;
                UserProfile userProfile = null;
                UserProfile activeMerchantUser = null;
                userProfile = UserProfileDBHelper.GetMerchantUserProfiles(merchant.MerchantRefId).FirstOrDefault(x => x.FBToken != null);
                activeMerchantUser = UserProfileDBHelper.GetTerminalUserProfiles(terminal.NodeId).FirstOrDefault(x => x.FBToken != null);

                decimal amountt = default(decimal);
                amountt = AmountConverter.ConvertFromPiaster(Convert.ToDecimal(responseFromExternalResponse.AmountTrxn), currencyDecimal.DecimalPlace);
                string cCode = CurrencyHelper.GetCurrency(responseFromExternalResponse.CurrencyCode.ToString(), CUBELang.en);
                // The format string is "N" plus the currency's decimal places. For example,
                // DecimalPlace 2 gives "N2": two decimals with group separators.
                string amountFormat = "N" + currencyDecimal.DecimalPlace.ToString();

                // For a merchant-owned destination account, the message names the merchant and
                // uses the currency description or code. Otherwise it names the terminal and uses
                // the fixed currency labels.
                if (destinationmVisaAccount != null && destinationmVisaAccount.IsMerchant)
                {
                    userNotification.Message = string.Format(GetNotificationMessage(isRefund ? NotificationMessagesEnum.mVisaRefundConsumer : NotificationMessagesEnum.mVisaReversalConsumer, CUBELang.en),
                       FormatAmount(string.Format("{0:" + amountFormat + "}", amountt), currencyDecimal.Describtion), merchant.MerchantName);
                    userNotification.MessageAr = string.Format(GetNotificationMessage(isRefund ? NotificationMessagesEnum.mVisaRefundConsumer : NotificationMessagesEnum.mVisaReversalConsumer, CUBELang.ar),
                                   FormatAmount(string.Format("{0:" + amountFormat + "}", amountt), cCode), merchant.MerchantName);
                    userNotification.To = Convert.ToString(merchant.MerchantId);
                    userNotification.ToName = merchant.MerchantName;
                }
                else
                {
                    userNotification.Message = string.Format(GetNotificationMessage(isRefund ? NotificationMessagesEnum.mVisaRefundConsumer : NotificationMessagesEnum.mVisaReversalConsumer, CUBELang.en),
                        FormatAmount(string.Format("{0:" + amountFormat + "}", amountt), PWMSCommunicatorConstants.Currency), terminal.Name);
                    userNotification.MessageAr = string.Format(GetNotificationMessage(isRefund ? NotificationMessagesEnum.mVisaRefundConsumer : NotificationMessagesEnum.mVisaReversalConsumer, CUBELang.ar),
                                       FormatAmount(string.Format("{0:" + amountFormat + "}", amountt), PWMSCommunicatorConstants.CurrencyAr), terminal.Name);
                    userNotification.To = Convert.ToString(terminal.TerminalId);
                    userNotification.ToName = terminal.Name;
                }
                userNotification.MerchantRefId = merchant.MerchantRefId;
                long userNotifictaionId = UserNotificationDBHelper.SaveNotification(userNotification);

                // Any non-null language other than English gets the Arabic text. A null language
                // gets English.
                if (userProfile != null)
                {
                    PushNotificationManager.NotifyAsync(userProfile.FBToken, MapTransactionTypeToChannel(MessageTypeConstants.mVisaP2MReversalRequest),
                        (userProfile.Lang != null && userProfile.Lang != CUBELang.en.ToString()) ? userNotification.MessageAr : userNotification.Message, userNotifictaionId,
                        (userProfile.Lang != null && userProfile.Lang != CUBELang.en.ToString()) ? CUBELang.ar : CUBELang.en, Convert.ToString(transactionId), null, Common.Constants.NotificationParameters.SubscripType_ForOneUser);
                }
                if (activeMerchantUser != null)
                {
                    PushNotificationManager.NotifyAsync(activeMerchantUser.FBToken, MapTransactionTypeToChannel(MessageTypeConstants.mVisaP2MReversalRequest),
                        (activeMerchantUser.Lang != null && activeMerchantUser.Lang != CUBELang.en.ToString()) ? userNotification.MessageAr : userNotification.Message, userNotifictaionId,
                        (activeMerchantUser.Lang != null && activeMerchantUser.Lang != CUBELang.en.ToString()) ? CUBELang.ar : CUBELang.en, Convert.ToString(transactionId), null, Common.Constants.NotificationParameters.SubscripType_ForOneUser);
                }
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, CurrCommunicationLog);
            }
        }

        /// <summary>
        /// The currency comes first. For example, ("123.45", "USD") gives "USD 123.45".
        /// </summary>
        protected string FormatAmount(string amount, string currencyCode)
        {
            string result = "{0} {1}";
            return string.Format(result, currencyCode, amount);
        }

        /// <summary>
        /// Maps four message-type constants to push channels. Any other value, or a value of 0 or
        /// less, gives 0.
        /// </summary>
        private int MapTransactionTypeToChannel(int typeId)
        {
            int _channel = 0;
            if (typeId > 0)
            {
                if (typeId == MessageTypeConstants.MT200)
                {
                    _channel = (int)PushNotificationChannelTypes.Wallet;
                }
                else if (typeId == MessageTypeConstants.MT700)
                {
                    _channel = (int)PushNotificationChannelTypes.POS;
                }
                else if (typeId == MessageTypeConstants.MT600)
                {
                    _channel = (int)PushNotificationChannelTypes.Web;
                }
                else if (typeId == MessageTypeConstants.MT220)
                {
                    _channel = (int)PushNotificationChannelTypes.CashIn;
                }
            }
            return _channel;
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key or a null rrn. Either case is reported as
        /// false, meaning the RRN is already claimed or unusable.
        /// </summary>
        public static bool TryAddAdviceToQueue(string rrn)
        {
            try
            {
                lock (ActiveAdviceQueue)
                {
                    ActiveAdviceQueue.Add(rrn, null);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Removing an absent RRN is not an error and still returns true. Only an exception, such
        /// as a null rrn, gives false.
        /// </summary>
        public static bool TryRemoveAdviceFromQueue(string rrn)
        {
            try
            {
                lock (ActiveAdviceQueue)
                {
                    ActiveAdviceQueue.Remove(rrn);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Marks the original loaded at the start of Execute as refunded and saves that whole
        /// object back. Errors are only logged, so the caller continues.
        /// </summary>
        protected void UpdateOriginalTxnRefund()
        {
            try
            {
                OriginalTransaction.IsRefunded = true;
                TransactionDBHelper.SaveTransaction(OriginalTransaction);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, CurrCommunicationLog);
            }
        }
    }
}
