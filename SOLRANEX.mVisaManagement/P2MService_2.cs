/*
 * Handles an incoming mVisa push-to-merchant ISO 8583 message and builds the ISO 8583 answer. The
 * inbound message is parsed by MVISAMessagesAdapter. The terminal and merchant are found from the
 * tokenised PAN, the QR order and shadow balance are checked, the transaction is stored, and the
 * same adapter encodes the reply. The steps share state through instance fields, so
 * ValidateTerminalWithMerchant must run before ValidateQrOrder and StoreTransaction, and
 * StoreTransaction must run before the post-processing that reads card and transaction data. Once
 * the reply buffer is set, a background task saves a card token, confirms the payment order, sends
 * push notifications and turns the payment into a cashout when a matching advice exists.
 * StoreTransaction also queues a Hangfire job that reports the payment to merchant and aggregator
 * URLs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading.Tasks;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.BalanceManagement;
using Common.Message.CubeMessages;
using Common.Message.Framework.core;
using Common.Message.IntegrationMessages;
using Common.Message.IntegrationMessages.Invoice;
using Common.Message.IntegrationMessages.PayInterface;
using Common.Message.IntegrationMessages.Tokenization;
using Common.Message.mVisaMessages;
using Framework.Core;
using Framework.Manager;
using Hangfire;
using Hangfire.Server;
using SOLRANEX.Adapters;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.ISOEngine;
using SOLRANEX.Security;
using SOLRANEX.Utilities;
using Framework.Definitions;
namespace SOLRANEX.mVisaManagement
{
    /// <summary>
    /// Execute, its helpers and the background task it starts all share the instance fields. Those
    /// fields are filled in a fixed order, so each helper depends on the earlier steps having set
    /// the fields it reads.
    /// </summary>
    public class P2MService<T, R> : TransformOperationBase<T, R> where T : P2MmVisaReq, new() where R : P2MmVisaRes, new()
    {

        /// <summary>
        /// Copied from the IsShadowUpdated flag of each shadow-balance response. Execute's catch
        /// block reads it to decide whether a balance change must be committed again or released.
        /// </summary>
        private bool isShadowUpdated = false;
        /// <summary>
        /// Set by ValidateTerminalWithMerchant. Its IsPresentment flag selects the amount rule in
        /// ValidateQrOrder, and its notify URLs and keys are passed to the Notify job.
        /// </summary>
        private FetchMerchantChannelRes merchantChannel = null;
        /// <summary>
        /// MaskedCardNo and ConsumerPan are set by StoreTransaction for a ConsumerPresented
        /// payment. ConsumerPan holds the clear card number, which SaveTokenInfo sends and the
        /// mVisaTransaction stores encrypted. The masked form is reused for cashout records and
        /// notifications.
        /// </summary>
        string MaskedCardNo = string.Empty;
        string ConsumerPan = string.Empty;
        /// <summary>
        /// ID of the stored ConsumerPresented transaction. Zero means nothing is stored yet, and
        /// the catch block relies on that to decide whether to store a declined record. A cashout
        /// record copies this value into OriginalTxnId.
        /// </summary>
        long txnId = 0;
        /// <summary>
        /// ID returned by SavemVisaTransaction. UpdatePaymentOrderStatus writes it onto the
        /// mVisaOrder when the order is confirmed.
        /// </summary>
        long mVisaTranasctionId = 0;
        string CardHolderName = string.Empty;
        /// <summary>
        /// Copied from the QR order in ValidateQrOrder and sent as MerchantReference in the Notify
        /// job. It stays empty when the request carries no order.
        /// </summary>
        string merchantReference = string.Empty;
        /// <summary>
        /// Loaded by ValidateQrOrder, and left null when no order id is found.
        /// UpdatePaymentOrderStatus and RevertPaymentOrderStatus update the loaded objects in place
        /// and save them.
        /// </summary>
        QROrder qrOrder = null;
        mVisaOrder mVisaOrder = null;
        Merchant merchant { get; set; }
        Terminal terminal { get; set; }

        /// <summary>
        /// Found from the cached currency list by the request's numeric currency code.
        /// ValidateQrOrder uses its DecimalPlace to express the order amount in the same minor
        /// units as the request.
        /// </summary>
        Currency currency = null;

        /// <summary>
        /// Set only when a specific code must reach the client: "96" for maintenance, "03" for the
        /// activity check, or the success code once the transaction is stored. The catch block
        /// prefers it over the fallback "12", and UpdatePaymentOrderStatus confirms the mVisa order
        /// only when it holds the success code.
        /// </summary>
        private string ActionCodeForResponse { get; set; }

        /// <summary>
        /// Collects a timed start/end line for each stage. It is written to the log once, at the
        /// end of Execute, on both the success and failure paths.
        /// </summary>
        StringBuilder messageToBeLogged = new StringBuilder();

        protected virtual string InternalRequestLogDateTime { get; set; }
        protected virtual string InternalResponseLogDateTime { get; set; }
        protected virtual string ExternalRequestLogDateTime { get; set; }
        protected virtual string ExternalResponseLogDateTime { get; set; }
        protected virtual int? CommunicationLogTerminalNodeId { get; set; }
        private string _ExternalResponse;
        private string _ExternalRequest;

        /// <summary>
        /// Assigning a value stamps ExternalResponseLogDateTime, so the logged response time is the
        /// moment the reply was built, not the moment it was logged.
        /// </summary>
        protected virtual string ExternalResponse
        {
            get
            {
                return this._ExternalResponse;
            }
            set
            {
                // Custom format with a 12-hour clock, milliseconds and an AM/PM designator.
                // LogExternalResponse later passes this text as responseDateTime.
                ExternalResponseLogDateTime = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt");
                this._ExternalResponse = value;
            }
        }
        protected virtual string ExternalRequest
        {
            get
            {
                return this._ExternalRequest;
            }
            set
            {
                // Stamps ExternalRequestLogDateTime. LogExternalRequest reads it right after
                // Execute assigns ExternalRequest, so the assignment must come first.
                ExternalRequestLogDateTime = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt");
                this._ExternalRequest = value;
            }
        }
        /// <summary>
        /// Runs validation, storage and the shadow-balance commit synchronously, then sets
        /// ResponseMessageBuffer before starting the background post-processing. Any exception
        /// skips to the catch block, which picks an action code, settles the shadow balance, stores
        /// a declined record when needed and still builds a reply.
        /// </summary>
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Despite its name, this object holds the parsed inbound request. Every helper reads
            // the request fields from it.
            ExecuteTransactionRes responseFromExternalResponse = new ExecuteTransactionRes();
            MVISAMessagesAdapter messagesAdapter = new MVISAMessagesAdapter();
            Transaction transaction = new Transaction();
            // The outgoing reply. CardAcceptorIDcode and ApprovalCode start empty so the catch
            // path can encode a reply even when the failure happens before they are filled.
            ExecuteTransactionReq executeTransactionRes = new ExecuteTransactionReq() { CardAcceptorIDcode = string.Empty, ApprovalCode = string.Empty };
            try
            {
                messageToBeLogged.AppendLine(string.Format("-------------------------------------------Start of P2MService {0}", DateTime.Now));
                this.ExternalRequest = requestParameter.IsoMessage.ToString();
                // Sets CurrCommunicationLog. Every later LogException call, and the response log
                // entry as its parent, use that ID.
                LogExternalRequest();
                messageToBeLogged.AppendLine(string.Format("-------------------------------------------Start of ConvertFromExternalResponse {0}", DateTime.Now));
                messagesAdapter.ConvertFromExternalResponse(requestParameter.IsoMessage, responseFromExternalResponse);
                messageToBeLogged.AppendLine(string.Format("-------------------------------------------End of ConvertFromExternalResponse {0}", DateTime.Now));
                // The reply uses message type "0210", and the following fields echo the request's
                // values so the client can match the reply to its request.
                executeTransactionRes.MessageTypeID = "0210"; executeTransactionRes.PAN = responseFromExternalResponse.PAN;
                executeTransactionRes.ProcessingCode = responseFromExternalResponse.ProcessingCode;
                executeTransactionRes.AmountTrxn = responseFromExternalResponse.AmountTrxn;
                // Produces ten digits (month, day, hour, minute, second) when the request carries
                // a transmission time. Otherwise the field is empty.
                executeTransactionRes.DatetimeTransmission = responseFromExternalResponse.DateTime.HasValue ? responseFromExternalResponse.DateTime.Value.ToString("MMddHHmmss") : string.Empty;
                executeTransactionRes.SystemTraceNr = responseFromExternalResponse.SystemTraceNr;
                executeTransactionRes.CardAcceptorTerminalID = responseFromExternalResponse.CardAcceptorTerminalID;
                executeTransactionRes.MerchantType = responseFromExternalResponse.MerchantType;
                executeTransactionRes.RetrievalRefNr = responseFromExternalResponse.RetrievalRefNr;
                executeTransactionRes.MerchantName = responseFromExternalResponse.MerchantName;
                executeTransactionRes.DateTimeLocalTrxn = responseFromExternalResponse.DateTimeLocalTrxn;
                executeTransactionRes.FunctionCode = responseFromExternalResponse.AcquirerCode;
                // A fixed literal sent unchanged in field 63 of every reply.
                executeTransactionRes.field63 = "& 0000200038! 1600016 mVisa merchant  ";
                executeTransactionRes.CurrencyCodeTrxn = responseFromExternalResponse.CurrencyCode;
                executeTransactionRes.MsgReasonCode = responseFromExternalResponse.POSCondCode;
                executeTransactionRes.B60 = responseFromExternalResponse.B62;


                // Convert.ToInt16 throws on a non-numeric code, which goes to the catch block. If
                // no currency matches, currency stays null, and the later DecimalPlace use in
                // ValidateQrOrder throws there as well.
                currency = Framework.Manager.CacheManager.Instance.CurrencyList.FirstOrDefault(x => x.Id == Convert.ToInt16(responseFromExternalResponse.CurrencyCode));
                messageToBeLogged.AppendLine(string.Format("-------------------------------------------Start of ValidateTerminalWithMerchant {0}", DateTime.Now));
                // The boolean result is ignored, because failures arrive as exceptions. The call
                // fills terminal, merchant and merchantChannel and reserves the shadow balance,
                // which sets isShadowUpdated.
                ValidateTerminalWithMerchant(responseFromExternalResponse);
                messageToBeLogged.AppendLine(string.Format("-------------------------------------------End of ValidateTerminalWithMerchant {0}", DateTime.Now));
                // The "0" format writes the merchant ID as plain digits with no separators, so
                // 1234 becomes "1234".
                executeTransactionRes.CardAcceptorIDcode = merchant.MerchantId.ToString("0");

                messageToBeLogged.AppendLine(string.Format("-------------------------------------------Start of ValidateQrOrder {0}", DateTime.Now));
                ValidateQrOrder(responseFromExternalResponse);
                messageToBeLogged.AppendLine(string.Format("-------------------------------------------End of ValidateQrOrder {0}", DateTime.Now));
                // The success code is set before storing so that StoreTransaction records it as
                // the transaction's ResponseCode.
                executeTransactionRes.ActionCode = MiGSConstants.SuccessActionCode;

                messageToBeLogged.AppendLine(string.Format("-------------------------------------------Start of StoreTransaction {0}", DateTime.Now));
                // Besides saving the record, this fills ConsumerPan, MaskedCardNo and
                // CardHolderName from field 63. It throws when no consumer PAN is found.
                transaction = StoreTransaction(responseFromExternalResponse, executeTransactionRes.ActionCode, TransactionTypeLookup.ConsumerPresented);
                messageToBeLogged.AppendLine(string.Format("-------------------------------------------End of StoreTransaction {0}", DateTime.Now));
                txnId = transaction.ID;
                // Set only after the record exists. A later exception therefore still answers with
                // the success code, and because txnId is above zero the catch path commits the
                // shadow balance again instead of releasing it.
                ActionCodeForResponse = executeTransactionRes.ActionCode;
                // The approval code returned to the client is the stored transaction's ID as text.
                executeTransactionRes.ApprovalCode = transaction.ID.ToString();

                messageToBeLogged.AppendLine(string.Format("-------------------------------------------Start of ShadowBalanceSuccess {0}", DateTime.Now));
                // Commits the shadow balance for this transaction, using its ID, its MDR and the
                // computed net settlement amount.
                ShadowBalanceSuccess(responseFromExternalResponse, transaction, (int)TransactionTypeLookup.ConsumerPresented);
                messageToBeLogged.AppendLine(string.Format("-------------------------------------------End of ShadowBalanceSuccess {0}", DateTime.Now));

                messageToBeLogged.AppendLine(string.Format("-------------------------------------------Start of ConvertToExternalRequest {0}", DateTime.Now));
                // ConvertToExternalRequest encodes the reply as an ASCII ISO 8583 message. The
                // reply buffer is set before any post-processing starts.
                IsoMessageReq retValue = (IsoMessageReq)messagesAdapter.ConvertToExternalRequest(executeTransactionRes, MessageFormat.Ascii8583);
                responseParameter.ResponseMessageBuffer = retValue.MessageBuffer;
                messageToBeLogged.AppendLine(string.Format("-------------------------------------------End of ConvertToExternalRequest {0}", DateTime.Now));
                ExternalResponse = retValue.ToString();

                // Runs without being awaited, so post-processing does not delay the reply. Its
                // exceptions are logged, never returned to the client. The task reads the same
                // instance fields that Execute filled.
                Task.Run(() =>
                {
                    try
                    {
                        // Order matters here. UpdatePaymentOrderStatus confirms the order before
                        // CheckTransactionAdvice, so a matching advice can revert that
                        // confirmation through RevertPaymentOrderStatus.
                        SaveTokenInfo(responseFromExternalResponse, transaction.ID);
                        UpdatePaymentOrderStatus(requestParameter, merchant, terminal, responseFromExternalResponse.RetrievalRefNr);
                        NotificationHandling(responseFromExternalResponse, transaction.ID, MaskedCardNo, CardHolderName, TransactionTypeLookup.ConsumerPresented);
                        CheckTransactionAdvice(responseFromExternalResponse, executeTransactionRes, transaction);
                        LogExternalResponse();
                    }
                    catch (Exception ex)
                    {
                        LogManager.LogException(ex, CurrCommunicationLog);
                    }
                });
            }
            catch (Exception ex)
            {
                try
                {
                    // Failure path. Every step below is wrapped in a second try, so an error while
                    // building the failure reply is only logged, and ResponseMessageBuffer may
                    // then stay unset.
                    LogManager.LogException(ex, CurrCommunicationLog);
                    // A code set on purpose by validation or storage wins. Any other failure
                    // answers "12".
                    if (!string.IsNullOrWhiteSpace(ActionCodeForResponse))
                    {
                        executeTransactionRes.ActionCode = ActionCodeForResponse;
                    }
                    else
                    {
                        executeTransactionRes.ActionCode = "12";
                    }
                    // Only touched balances are settled. An exception after storing with the
                    // success code (txnId above zero) commits again. Otherwise ShadowBalanceFaild
                    // releases the reservation.
                    if (isShadowUpdated)
                    {
                        if (txnId > 0 && executeTransactionRes.ActionCode == MiGSConstants.SuccessActionCode)
                        {
                            ShadowBalanceSuccess(responseFromExternalResponse, transaction, (int)TransactionTypeLookup.ConsumerPresented);
                        }
                        else
                        {
                            ShadowBalanceFaild(responseFromExternalResponse);
                        }
                    }
                    // A declined record is stored only when the terminal and merchant were
                    // resolved and nothing was stored yet. For example, an amount mismatch in
                    // ValidateQrOrder stores a record with code "12", while maintenance mode stops
                    // before the terminal lookup and stores nothing. A missing PAN makes
                    // StoreTransaction throw again, and that error is only logged.
                    if (merchant != null && terminal != null && !executeTransactionRes.ActionCode.Equals(MiGSConstants.SuccessActionCode) && txnId == 0)
                    {
                        try
                        {
                            transaction = StoreTransaction(responseFromExternalResponse, executeTransactionRes.ActionCode, TransactionTypeLookup.ConsumerPresented);
                        }
                        catch (Exception ex1) { LogManager.LogException(ex1, CurrCommunicationLog); }
                    }
                    // The failure reply is encoded the same way as the success reply, so the
                    // client always gets a 0210 with the chosen action code when encoding
                    // succeeds.
                    IsoMessageReq retValue = (IsoMessageReq)messagesAdapter.ConvertToExternalRequest(executeTransactionRes, MessageFormat.Ascii8583);
                    responseParameter.ResponseMessageBuffer = retValue.MessageBuffer;
                    ExternalResponse = retValue.ToString();

                }
                catch (Exception ex1)
                {
                    LogManager.LogException(ex1, CurrCommunicationLog);
                }
            }
            messageToBeLogged.AppendLine(string.Format("-------------------------------------------End of P2MService {0}", DateTime.Now));
            // Writes the collected stage timings once per call under the "P2MService" tag.
            LogManager.LogMessage(messageToBeLogged, "P2MService");
        }

        /// <summary>
        /// Runs in the background after a successful payment. If an mVisa advice with the same
        /// retrieval reference number exists, and TryAddAdviceToQueue returns true, the payment is
        /// turned into a cashout. That means checking the cashout limit, storing a cashout linked
        /// to txnId, committing its balance, reverting the payment order, notifying, and marking
        /// the original as refunded. All of this is skipped when a cashout or refund already points
        /// at txnId. The queue entry is removed afterwards, and also in the catch block.
        /// </summary>
        private void CheckTransactionAdvice(ExecuteTransactionRes responseFromExternalResponse, ExecuteTransactionReq executeTransactionRes, Transaction transaction)
        {
            try
            {
                if (SOLRANEX.DBHelper.mVisaAdviceDBHelper.GetmVisaAdviceByRRN(responseFromExternalResponse.RetrievalRefNr) != null)
                {
                    if (P2MReversalBase<P2MReversalmVisaReq, P2MReversalmVisaRes>.TryAddAdviceToQueue(responseFromExternalResponse.RetrievalRefNr))
                    {
                        if (!SOLRANEX.DBHelper.TransactionDBHelper.GetTransactionByOriginalTxnId(txnId).Any(s => s.TxnTypeId == (int)TransactionTypeLookup.Cashout || s.TxnTypeId == (int)TransactionTypeLookup.Refund))
                        {
                            // AmountTrxn is the minor-unit amount string. If the limit check
                            // fails, ShdadowBalanceLimit throws, nothing is stored, and the catch
                            // block removes the queue entry.
                            var amount = Convert.ToDecimal(responseFromExternalResponse.AmountTrxn);
                            ShdadowBalanceLimit(responseFromExternalResponse, amount, (int)TransactionTypeLookup.Cashout);
                            // Uses the action code from the reply, which on this path is always
                            // the success code. Because the type is Cashout, StoreTransaction
                            // copies the earlier card data and sets OriginalTxnId to txnId.
                            var cashoutTransaction = StoreTransaction(responseFromExternalResponse, executeTransactionRes.ActionCode, TransactionTypeLookup.Cashout);
                            ShadowBalanceSuccess(responseFromExternalResponse, cashoutTransaction, (int)TransactionTypeLookup.Cashout);
                            RevertPaymentOrderStatus(responseFromExternalResponse.RetrievalRefNr);
                            NotificationHandling(responseFromExternalResponse, cashoutTransaction.ID, MaskedCardNo, CardHolderName, TransactionTypeLookup.Cashout);
                            UpdateOriginalTxnRefund(transaction);
                        }
                    }
                    // Runs whenever an advice exists, whether or not this call added it to the
                    // queue.
                    P2MReversalBase<P2MReversalmVisaReq, P2MReversalmVisaRes>.TryRemoveAdviceFromQueue(responseFromExternalResponse.RetrievalRefNr);
                }
            }
            catch (Exception ex)
            {
                P2MReversalBase<P2MReversalmVisaReq, P2MReversalmVisaRes>.TryRemoveAdviceFromQueue(responseFromExternalResponse.RetrievalRefNr);
                LogManager.LogException(ex, CurrCommunicationLog);
            }
        }

        /// <summary>
        /// Sets IsRefunded on the same Transaction object that StoreTransaction returned, then
        /// saves it again. Errors are logged and not rethrown, so the cashout already stored
        /// remains.
        /// </summary>
        protected void UpdateOriginalTxnRefund(Transaction transaction)
        {
            try
            {
                transaction.IsRefunded = true;
                TransactionDBHelper.SaveTransaction(transaction);
            }
            catch (Exception ex) { LogManager.LogException(ex, CurrCommunicationLog); }
        }
        /// <summary>
        /// Releases the ConsumerPresented shadow-balance change. The current isShadowUpdated value
        /// is passed in, and the returned flag replaces it. The method reads terminal, which is set
        /// whenever a shadow-balance call has run.
        /// </summary>
        private void ShadowBalanceFaild(ExecuteTransactionRes responseFromExternalResponse)
        {
            ValidateShadowBalance validateShadowBalance = new ValidateShadowBalance();
            ValidateShadowBalanceReq validateShadowBalanceReq = new ValidateShadowBalanceReq()
            {
                CurrentMerchant = merchant,
                TxnAmount = responseFromExternalResponse.AmountTrxn,
                TerminalId = Convert.ToString(terminal.TerminalId),
                TxnTypeId = (int)TransactionTypeLookup.ConsumerPresented,
                IsShadowUpdated = isShadowUpdated,
                CurrencyId = Convert.ToInt32(responseFromExternalResponse.CurrencyCode),
            };
            ValidateShadowBalanceRes validateShadowBalanceRes = validateShadowBalance.ShadowBalanceFail(validateShadowBalanceReq);
            this.isShadowUpdated = validateShadowBalanceRes.IsShadowUpdated;
        }

        /// <summary>
        /// Builds one UserNotification with English and Arabic text, saves it, then pushes it to
        /// the first merchant profile and the first terminal profile that have a non-null FBToken.
        /// Any exception, such as a missing transaction type or a null mVisaAccountId, is logged,
        /// and no notification is sent.
        /// </summary>
        private void NotificationHandling(ExecuteTransactionRes responseFromExternalResponse, long transactionId, string CardNo, string CardHolderName, TransactionTypeLookup transactionType)
        {
            try
            {
                // Transaction types flagged IsRefund get the debit message. Every other type gets
                // the credit message. FirstOrDefault returns null for an uncached type, which
                // throws into the catch block.
                var isRefund = Framework.Manager.CacheManager.Instance.TransactionTypesList.Where(x => x.TransactionTypeId == (int)transactionType).FirstOrDefault().IsRefund;
                Currency currency = Framework.Manager.CacheManager.Instance.CurrencyList.FirstOrDefault(s => s.Id == Convert.ToInt64(responseFromExternalResponse.CurrencyCode));
                mVisaAccount mVisaAccount = SOLRANEX.DBHelper.mVisaAccountDBHelper.GetmVisaAccount(terminal.mVisaAccountId.Value);
                UserNotification notification = new UserNotification();
                notification.Date = DateTime.Now;
                notification.TransId = transactionId;
                notification.From = CardNo;
                notification.FromName = CardHolderName;
                UserProfile merchantUserProfile = null;
                UserProfile terminalUserProfile = null;
                merchantUserProfile = UserProfileDBHelper.GetMerchantUserProfiles(merchant.MerchantRefId).FirstOrDefault(x => x.FBToken != null);
                terminalUserProfile = UserProfileDBHelper.GetTerminalUserProfiles(terminal.NodeId).FirstOrDefault(x => x.FBToken != null);
                decimal txnAmount = default(decimal);
                // The minor-unit request amount is converted using the currency's decimal places.
                // The "N" format below then prints that many decimals with group separators: with
                // 2 places, 1234.5 becomes "1,234.50".
                txnAmount = AmountConverter.ConvertFromPiaster(Convert.ToDecimal(responseFromExternalResponse.AmountTrxn), currency.DecimalPlace);
                string currencyLocal = Framework.Core.CurrencyHelper.GetCurrency(responseFromExternalResponse.CurrencyCode.ToString(), CUBELang.Arabic);
                string format = "N" + currency.DecimalPlace;
                // For an mVisa account flagged as a merchant account, the message uses the
                // currency description and the merchant name and is addressed to the merchant.
                // Otherwise it uses the fixed currency constants and the terminal name and is
                // addressed to the terminal.
                if (mVisaAccount != null && mVisaAccount.IsMerchant)
                {
                    notification.Message = string.Format(GetNotificationMessage(isRefund ? NotificationMessagesEnum.AuthMVisaMerchantDebit : NotificationMessagesEnum.AuthMVisaMerchantCredit, CUBELang.English), FormatAmount(string.Format("{0:" + format + "}", txnAmount), currency.Describtion), merchant.MerchantName);
                    notification.MessageAr = string.Format(GetNotificationMessage(isRefund ? NotificationMessagesEnum.AuthMVisaMerchantDebit : NotificationMessagesEnum.AuthMVisaMerchantCredit, CUBELang.Arabic), FormatAmount(string.Format("{0:" + format + "}", txnAmount), currencyLocal), merchant.MerchantName);
                    notification.To = Convert.ToString(merchant.MerchantId);
                    notification.ToName = merchant.MerchantName;
                }
                else
                {
                    notification.Message = string.Format(GetNotificationMessage(isRefund ? NotificationMessagesEnum.AuthMVisaMerchantDebit : NotificationMessagesEnum.AuthMVisaMerchantCredit, CUBELang.English), FormatAmount(string.Format("{0:" + format + "}", txnAmount), PWMSCommunicatorConstants.Currency), terminal.Name);
                    notification.MessageAr = string.Format(GetNotificationMessage(isRefund ? NotificationMessagesEnum.AuthMVisaMerchantDebit : NotificationMessagesEnum.AuthMVisaMerchantCredit, CUBELang.Arabic), FormatAmount(string.Format("{0:" + format + "}", txnAmount), PWMSCommunicatorConstants.CurrencyAr), terminal.Name);
                    notification.To = Convert.ToString(terminal.TerminalId);
                    notification.ToName = terminal.Name;
                }
                notification.MerchantRefId = merchant.MerchantRefId;
                // The saved notification ID is sent with each push, so a recipient can refer back
                // to the stored notification.
                var notificationId = SOLRANEX.DBHelper.UserNotificationDBHelper.SaveNotification(notification);
                if (merchantUserProfile != null)
                {
                    var token = merchantUserProfile.FBToken;
                    // MT600 maps to the CompensationAgreement channel in
                    // MapTransactionTypeToChannel.
                    var mt = MapTransactionTypeToChannel(MessageTypeConstants.MT600);
                    // A null Lang gets English. Any Lang text other than English's enum name gets
                    // the Arabic message and language.
                    var message = merchantUserProfile.Lang != null && merchantUserProfile.Lang != CUBELang.English.ToString() ? notification.MessageAr : notification.Message;
                    var notifyId = notificationId;
                    var lang = merchantUserProfile.Lang != null && merchantUserProfile.Lang != CUBELang.English.ToString() ? CUBELang.Arabic : CUBELang.English;
                    PushNotificationManager.NotifyAsync(token, mt, message, notifyId, lang, Convert.ToString(transactionId));
                }
                if (terminalUserProfile != null)
                {
                    var token = terminalUserProfile.FBToken;
                    var mt = MapTransactionTypeToChannel(MessageTypeConstants.MT600);
                    // The same language rule as the merchant push, applied to the terminal user's
                    // profile.
                    var message = terminalUserProfile.Lang != null && terminalUserProfile.Lang != CUBELang.English.ToString() ? notification.MessageAr : notification.Message;
                    var notifyId = notificationId;
                    var lang = terminalUserProfile.Lang != null && terminalUserProfile.Lang != CUBELang.English.ToString() ? CUBELang.Arabic : CUBELang.English;
                    PushNotificationManager.NotifyAsync(token, mt, message, notifyId, lang, Convert.ToString(transactionId));
                }
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, CurrCommunicationLog);
            }
        }

        /// <summary>
        /// Encrypts the raw request with RC5 before logging, and sends null when the request is
        /// blank. The returned log ID is kept in CurrCommunicationLog as the parent for the
        /// response entry. If logging fails, the exception is logged against 0 and
        /// CurrCommunicationLog keeps its previous value.
        /// </summary>
        private void LogExternalRequest()
        {
            try
            {
                string externalRequest = !string.IsNullOrWhiteSpace(this.ExternalRequest) ? RC5DataEncryption.EncryptData(this.ExternalRequest) : null;
                CurrCommunicationLog = LogManager.LogCommunicationMessage(reqLoyaltyGenerateTokenAddr: null,
                    resLoyaltyGenerateTokenAddr: null,
                    reqMessage: externalRequest,
                    resMessage: null,
                    txnId: 0,
                    terminalNode: null,
                    merchantRefId: null,
                    fromCode: 1,
                    toCode: 15,
                    sessionId: 0,
                    MsgID: DateTime.Now.ToString(),
                    parentLogID: 0,
                    iMD: RC5DataEncryption.EncryptData("mVisaP2M"),
                    deviceID: null,
                    imei: null,
                    requestDateTime: ExternalRequestLogDateTime,
                    responseDateTime: null);
            }
            catch (Exception ex) { LogManager.LogException(ex, 0); }
        }

        /// <summary>
        /// Writes the reply as a child entry of the request log, with the reply encrypted by RC5.
        /// The null-conditional reads allow it to run when terminal or merchant was never resolved.
        /// </summary>
        private void LogExternalResponse()
        {
            try
            {
                string externalResponse = !string.IsNullOrWhiteSpace(this.ExternalResponse) ? RC5DataEncryption.EncryptData(this.ExternalResponse) : null;
                LogManager.LogCommunicationMessage(reqLoyaltyGenerateTokenAddr: null,
                    resLoyaltyGenerateTokenAddr: null,
                    reqMessage: null,
                    resMessage: externalResponse,
                    txnId: txnId,
                    terminalNode: terminal?.NodeId,
                    merchantRefId: merchant?.MerchantRefId,
                    fromCode: null,
                    toCode: null,
                    sessionId: 0,
                    MsgID: null,
                    parentLogID: CurrCommunicationLog,
                    iMD: null,
                    deviceID: null,
                    imei: null,
                    requestDateTime: null,
                    responseDateTime: ExternalResponseLogDateTime);
            }
            catch (Exception ex) { LogManager.LogException(ex, CurrCommunicationLog); }
        }
        /// <summary>
        /// Runs a series of gates in order, and each failing gate throws. The gates are:
        /// maintenance mode off, a non-blank PAN, an mVisa-enabled and unsuspended terminal, a
        /// primary terminal-merchant link, an existing merchant, an mVisa merchant channel, a bank
        /// allowing both DigQR and mVisa, and an active merchant and terminal. The last step
        /// reserves the shadow balance for the full amount. The method returns true or throws.
        /// </summary>
        private bool ValidateTerminalWithMerchant(ExecuteTransactionRes request)
        {
            bool isMaintananceMode = false;
            ConfParameter maintenanceMode = SysConfigurationManager.GetMaintenanceMode();
            // The flag counts only when it is present and parses as a boolean true. Missing or
            // unparsable values leave the service running.
            if (maintenanceMode != null && Boolean.TryParse(maintenanceMode.ParamValue,
                out isMaintananceMode) && isMaintananceMode)
            {
                ActionCodeForResponse = "96";
                throw new SOLRANEXBusinessException(GetErrorMessage(ErrorMessagesEnum.PWMSGeneralError, CUBELang.English));
            }
            var tokenAccountId = request.PAN;
            if (string.IsNullOrWhiteSpace(tokenAccountId))
            {
                throw new SOLRANEXSystemException("Invalid merchant mVisa account Id");
            }
            // The PAN carries the merchant's token account ID. It is RC4-encrypted and then used
            // as the lookup key, so terminals are matched by the encrypted value.
            var MaskedRequestAccountId = RC4DataEncryption.EncryptData(tokenAccountId);
            terminal = TerminalDBHelper.GetTerminalBymVisaAccountId(MaskedRequestAccountId);
            if (terminal == null || !terminal.IsMVisa || terminal.SuspendmVisa)
            {
                throw new SOLRANEXSystemException("Invalid terminal");
            }
            List<TerminalMerchantDetails>
                merchantTerminals = TerminalMerchantDBHelper.GetTerminalMerchantByNodeId(terminal.NodeId);
            // A null list and an empty list both fail: an empty list yields no primary link at the
            // next check and throws the same error.
            if (merchantTerminals == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.TerminalNotMerchant);
            }
            TerminalMerchant merchantTerminal = merchantTerminals.FirstOrDefault(tm => tm.IsPrimary);
            if (merchantTerminal == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.TerminalNotMerchant);
            }
            merchant = MerchantDBHelper.GetMerchant(merchantTerminal.MerchantRefId);
            if (merchant == null)
            {
                throw new SOLRANEXSystemException("Invalid merchant");
            }

            messageToBeLogged.AppendLine(string.Format("-------------------------------------------Start of FetchMerchantChannel {0}", DateTime.Now));
            FetchMerchantChannel fetchMerchantChannel = new FetchMerchantChannel();
            merchantChannel = fetchMerchantChannel.ExecuteOperation(new FetchMerchantChannelReq() { Merchant = merchant });
            messageToBeLogged.AppendLine(string.Format("-------------------------------------------End of FetchMerchantChannel {0}", DateTime.Now));

            // merchantChannel is kept in the field even when this check fails, but the request is
            // rejected here.
            if (!merchantChannel.IsmVisa)
            {
                throw new SOLRANEXBusinessException("Invalid merchant");
            }

            // A merchant without a bank ID looks up bank 0 through GetValueOrDefault.
            var bankConfiguration = CacheManager.Instance.GetBankConfiguration(merchant.BankId.GetValueOrDefault());
            if (bankConfiguration == null || !bankConfiguration.DigQR_IsmVisa || !bankConfiguration.IsDigQR)
            {
                throw new SOLRANEXBusinessException("Invalid Bank");
            }
            messageToBeLogged.AppendLine(string.Format("-------------------------------------------Start of CheckActivityMerchantAndTerminal {0}", DateTime.Now));
            if (!new CheckActivityMerchantAndTerminal().ExecuteOperation(new CheckActivityMerchantAndTerminalReq()
            {
                CurrentMerchant = merchant,
                CurrentTerminal = terminal,
                CheckForChannel = TransactionChannel.mVisa
            }).IsValid)
            {
                // Only this gate, together with maintenance mode, sets a specific action code.
                // Other gates fall back to "12" in Execute.
                ActionCodeForResponse = "03";
                throw new SOLRANEXBusinessException(GetErrorMessage(ErrorMessagesEnum.TxnNotSupported, CUBELang.English));
            }
            messageToBeLogged.AppendLine(string.Format("-------------------------------------------End of CheckActivityMerchantAndTerminal {0}", DateTime.Now));

            messageToBeLogged.AppendLine(string.Format("-------------------------------------------Start of ShdadowBalanceLimit {0}", DateTime.Now));
            if (merchant != null)
            {
                var amount = Convert.ToDecimal(request.AmountTrxn);
                // Reserves the request's minor-unit amount for a ConsumerPresented payment.
                // isShadowUpdated is set even when the limit check then throws.
                ShdadowBalanceLimit(request, amount, (int)TransactionTypeLookup.ConsumerPresented);
            }
            messageToBeLogged.AppendLine(string.Format("-------------------------------------------End of ShdadowBalanceLimit {0}", DateTime.Now));
            return true;
        }

        /// <summary>
        /// Gets an order ID from AccountIdentification1 or from the VisaNet token in field 63. Zero
        /// or a negative ID means there is no order, and the payment goes on without order checks.
        /// For a QR order linked to an mVisa order, it checks the amount, expiry and prior payment,
        /// then checks the external order's status when the QR order has an OrderId.
        /// </summary>
        private void ValidateQrOrder(ExecuteTransactionRes request)
        {
            List<Token> base24Tokens = TokenParser.GetAllTokens(request.field63);
            long orderId = GetQrOrderId(request.AccountIdentification1, base24Tokens);
            if (orderId <= 0)
                return;

            qrOrder = QROrderDBHelper.GetQROrder(orderId);
            if (qrOrder != null)
            {
                if (qrOrder.mVisaOrderId.HasValue)
                {
                    merchantReference = qrOrder.MerchantReference;

                    mVisaOrder = mVisaOrderDBHelper.GetmVisaOrder(qrOrder.mVisaOrderId.Value);
                    if (mVisaOrder != null)
                    {
                        // The order amount is converted to the request's minor units. Say it comes
                        // to 1000. A request of 999 always fails. A presentment merchant needs
                        // exactly 1000. Other merchants accept anything from 1000 to 2000.
                        var amount = AmountConverter.ConvertToPiaster(mVisaOrder.Amount, currency.DecimalPlace);
                        // Convert.ToInt32 throws for a non-integer amount string or one beyond the
                        // int range, and that also ends in Execute's catch block.
                        if (Convert.ToInt32(request.AmountTrxn) < amount || (merchantChannel.IsPresentment && Convert.ToInt32(request.AmountTrxn) > amount) || (!merchantChannel.IsPresentment && Convert.ToInt32(request.AmountTrxn) > (amount * 2)))
                        {
                            throw new SOLRANEXSystemException(MwServerConstants.TransactionAmountError);
                        }

                        // Validity is in minutes, and null or 0 disables expiry. With 15, an order
                        // timed 10:00 is rejected at 10:16.
                        var validity = qrOrder.Validity.GetValueOrDefault();

                        if (validity > 0)
                        {
                            var date = mVisaOrder.Date;
                            if (date.AddMinutes(validity) < DateTime.Now)
                            {
                                throw new SOLRANEXBusinessException(MwServerConstants.ExpiredTransaction);
                            }
                        }

                        // A QR order that already carries a transaction ID was paid before, so a
                        // second payment is refused.
                        if (qrOrder.TransactionId.HasValue)
                        {
                            throw new SOLRANEXBusinessException(MwServerConstants.TransactionAlreadyConfirmed);
                        }
                    }

                    // This check runs even when the mVisa order record was not found, as long as
                    // the QR order has an external OrderId.
                    if (!string.IsNullOrWhiteSpace(qrOrder.OrderId))
                    {
                        long orderIdLong = 0;
                        // A numeric order ID is sent as OrderId. Any other text is sent as POID.
                        bool isLongOrderId = Int64.TryParse(qrOrder.OrderId, out orderIdLong);
                        OrderDetailsInqExternalReq orderDetailsReq = new OrderDetailsInqExternalReq();

                        if (isLongOrderId)
                        {
                            orderDetailsReq.OrderId = orderIdLong;
                        }
                        else
                        {
                            orderDetailsReq.POID = qrOrder.OrderId;
                        }

                        messageToBeLogged.AppendLine(string.Format("-------------------------------------------Start of OrderDetailsInq {0}", DateTime.Now));
                        OrderDetailsInqExternalRes orderDetailsRes = InvoiceCloudCommunicator.Instance.SendRequest<OrderDetailsInqExternalRes>(orderDetailsReq,
                            InvoiceCloudCommunicatorServices.OrderDetailsInq, base.RequestLanguage);
                        messageToBeLogged.AppendLine(string.Format("-------------------------------------------End of OrderDetailsInq {0}", DateTime.Now));

                        if (orderDetailsRes == null || !orderDetailsRes.Success)
                        {
                            throw new SOLRANEXSystemException(orderDetailsRes?.Message ?? MwServerConstants.ServerConnectionError);
                        }

                        // Only New or InProgress orders can be paid. The status name is placed
                        // into the error text.
                        if (orderDetailsRes.OrderStatusId != (int)OrderPaymentStatus.New && orderDetailsRes.OrderStatusId != (int)OrderPaymentStatus.InProgress)
                        {
                            throw new SOLRANEXSystemException(String.Format(MwServerConstants.InvalidOrder,
                                (OrderPaymentStatus)orderDetailsRes.OrderStatusId));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the shadow-balance limit check for the given amount and transaction type. It stores
        /// IsShadowUpdated before looking at Success, so a failed check still records whether the
        /// balance changed, and Execute's catch block can release it.
        /// </summary>
        private void ShdadowBalanceLimit(ExecuteTransactionRes request, decimal TxnAmount, int txnTypeId)
        {
            ValidateShadowBalance validateShadowBalance = new ValidateShadowBalance();
            ValidateShadowBalanceReq validateShadowBalanceReq = new ValidateShadowBalanceReq()
            {
                CurrentMerchant = merchant,
                TxnAmount = TxnAmount.ToString(),
                TerminalId = Convert.ToString(terminal.TerminalId),
                TxnTypeId = txnTypeId,
                CurrencyId = Convert.ToInt32(request.CurrencyCode),
            };
            ValidateShadowBalanceRes validateShadowBalanceRes = validateShadowBalance.ShadowBalanceCheckLimit(validateShadowBalanceReq);
            this.isShadowUpdated = validateShadowBalanceRes.IsShadowUpdated;
            if (!validateShadowBalanceRes.Success)
            {
                throw new SOLRANEXBusinessException(validateShadowBalanceRes.ErrorMessage);
            }
        }

        /// <summary>
        /// Builds and saves a Transaction from the request. For a ConsumerPresented payment it also
        /// takes card data from field 63 and saves an mVisaTransaction record. For other types it
        /// copies the earlier card data and links the record to txnId. A Hangfire notification job
        /// is queued after saving. It returns the saved transaction with its ID set.
        /// </summary>
        private Transaction StoreTransaction(ExecuteTransactionRes response, string actionCode, TransactionTypeLookup transactionType)
        {
            long referenceNumber = 0;
            Transaction transaction = new Transaction
            {
                Date = DateTime.Now
               ,
                Amount = Convert.ToDecimal(response.AmountTrxn)
               ,
                MerchantId = merchant.MerchantId
               ,
                MerchantRefId = merchant.MerchantRefId
               ,
                TerminalId = terminal.TerminalId
               ,
                TerminalNodeId = terminal.NodeId
               ,
                CurrencyId = Int16.Parse(response.CurrencyCode)
               ,
                ResponseCode = Convert.ToInt32(actionCode)
               ,
                TxnTypeId = (int)transactionType
               ,
                MerchantName = response.MerchantName
               ,
                ExternalReceiptNo = response.RetrievalRefNr
               ,
                AggregatorId = merchant.AggregatorId,
            };

            if (transactionType == TransactionTypeLookup.ConsumerPresented)
            {
                // The Q2 token is tried first and the P2P token is the fallback. The PAN is
                // trimmed, and only its masked form goes onto the transaction.
                List<Token> base24Tokens = TokenParser.GetAllTokens(response.field63);
                P2PTokenData dataToken = TokenParser.GetQ2TokenData(base24Tokens);
                if (dataToken == null)
                {
                    dataToken = TokenParser.GetP2PTokenData(base24Tokens);
                }
                if (dataToken != null)
                {
                    if (!string.IsNullOrWhiteSpace(dataToken.CardNumber))
                    {
                        dataToken.CardNumber = dataToken.CardNumber.Trim();
                        ConsumerPan = dataToken.CardNumber;
                        transaction.CardNo = ConsumerPan.MaskCard();
                    }
                    transaction.CardHolderName = dataToken.Name;
                    this.CardHolderName = dataToken.Name;
                }


                // Reads the instance field, so a PAN kept from an earlier call on this instance
                // also satisfies the check. A ConsumerPresented record is never saved without one.
                if (string.IsNullOrWhiteSpace(ConsumerPan))
                {
                    throw new SOLRANEXBusinessException("Invalid consumer PAN");
                }
                this.MaskedCardNo = transaction.CardNo;
                this.CardHolderName = transaction.CardHolderName;
            }
            else
            {
                // Cashout records reuse the card number and holder name captured when the original
                // payment was stored.
                transaction.CardNo = MaskedCardNo;
                transaction.CardHolderName = CardHolderName;
                transaction.OriginalTxnId = txnId;
            }
            // Takes the first terminal-merchant link for the terminal's node to set the branch.
            // When there is none, the branch stays unset.
            var merchantTerminal = TerminalMerchantDBHelper.GetTerminalMerchantByNodeId(terminal.NodeId).FirstOrDefault();
            if (merchantTerminal != null)
            {
                transaction.MerchantBranchId = merchantTerminal.MerchantBranchId;
            }
            // The saved ID is both the transaction ID and the system reference sent in
            // notifications.
            transaction.ID = TransactionDBHelper.SaveTransaction(transaction);
            referenceNumber = transaction.ID;
            if (transactionType == TransactionTypeLookup.ConsumerPresented)
            {
                // Keeps the raw ISO fields of the payment alongside the transaction, linked by its
                // ID and by the retrieval reference number.
                mVisaTransaction mVisaTransaction = new mVisaTransaction
                {
                    MerchantType = response.MerchantType,
                    POSCondCode = response.POSCondCode,
                    POSEntryMode = response.POSEntryMode,
                    B62 = response.B62,
                    AcquirerCode = response.AcquirerCode,
                    versions = response.field63,

                    mVisaMerchantName = response.MerchantName
                    ,
                    mVisaTerminalName = response.CardAcceptorTerminalID
                    ,
                    TransactionId = referenceNumber,
                    ReferenceNumber = response.RetrievalRefNr
                };
                if (!string.IsNullOrWhiteSpace(ConsumerPan))
                {
                    mVisaTransaction.ConsumerPAN = RC5DataEncryption.EncryptData(ConsumerPan);
                }
                mVisaTranasctionId = SOLRANEX.DBHelper.mVisaTransactionDBHelper.SavemVisaTransaction(mVisaTransaction);
            }
            // Hangfire serialises these arguments when the job is queued. Notify therefore
            // receives merchant, terminal, channel, masked card and merchant reference as
            // parameters instead of reading instance fields. Hangfire supplies the PerformContext
            // in place of the null argument when the job runs.
            BackgroundJob.Enqueue(() => Notify(response, transactionType, referenceNumber, transaction, merchant, terminal, merchantChannel, this.MaskedCardNo, this.merchantReference, null));

            return transaction;
        }
        /// <summary>
        /// Reports the payment to the merchant's URL and, when configured, to the aggregator's URL.
        /// Each result starts as Rejected, becomes Pending while sending, and then takes the value
        /// returned by Notifiy. The larger of the two numeric results is saved as the transaction's
        /// Reported state. When neither URL is configured, nothing is sent or saved.
        /// </summary>
        public void Notify(ExecuteTransactionRes response, TransactionTypeLookup transactionType, long referenceNumber, Transaction transaction, Merchant merchant, Terminal terminal, FetchMerchantChannelRes merchantChannel, string MaskedCardNo, string merchantReference, PerformContext context)
        {
            var isNotifyURLConfigured = !string.IsNullOrWhiteSpace(merchantChannel.NotifyURL) || !string.IsNullOrWhiteSpace(merchantChannel.AggNotifyURL);
            int resultMerchant = (int)ReportedStateEnum.Rejected;
            int resultAgg = (int)ReportedStateEnum.Rejected;
            if (isNotifyURLConfigured)
            {
                try
                {
                    if (!string.IsNullOrWhiteSpace(merchantChannel.NotifyURL))
                    {
                        resultMerchant = (int)ReportedStateEnum.Pending;
                        string hashKey = string.Empty;
                        // A stored secret key is RC4-decrypted and used for hashing. Without one,
                        // the default terminal secret is used.
                        if (!string.IsNullOrWhiteSpace(merchantChannel.NotifySecretKey))
                        {
                            hashKey = RC4DataEncryption.DecryptData(merchantChannel.NotifySecretKey);
                        }
                        else
                        {
                            hashKey = MwServerConstants.TerminalSecretKey;
                        }
                        // The merchant post goes to the Merchant entity's NotifyURL. The
                        // aggregator post below goes to the channel's AggNotifyURL.
                        resultMerchant = SendNotificationToMerchant.Notifiy(new NotifyPaymentReq()
                        {
                            MerchantId = merchant.MerchantId.ToString("0"),
                            TerminalId = terminal.TerminalId.ToString("0"),
                            TxnType = transactionType,
                            DateTimeLocalTrxn = DateTime.Now.ToString("yyyyMMddHHmmss"),
                            AuthorizationDateTime = transaction.Date.GetValueOrDefault().ToString("yyyyMMddHHmmss"),
                            Message = transaction.ResponseCode == 0 ? "Approved" : "Declined",
                            PaidThrough = TransactionChannel.mVisa.ToString(),
                            SystemReference = referenceNumber.ToString(),
                            NetworkReference = response.RetrievalRefNr,
                            MerchantReference = merchantReference,
                            Amount = response.AmountTrxn,
                            Tip = transaction.TipAmount.GetValueOrDefault().ToString(),
                            Currency = response.CurrencyCode,
                            PayerAccount = MaskedCardNo,
                            Status = transaction.ResponseCode == 0 ? "Success" : "Failed",
                            ActionCode = transaction.ResponseCode == 0 ? MiGSConstants.SuccessActionCode : transaction.ResponseCode.ToString(),
                            SID = terminal.SID,
                            Token = terminal.Token
                        }, merchant.NotifyURL, hashKey, merchant.MerchantRefId, terminal.NodeId);
                    }

                    if (!string.IsNullOrWhiteSpace(merchantChannel.AggNotifyURL))
                    {
                        resultAgg = (int)ReportedStateEnum.Pending;
                        // Overwrites the channel's URL and key with the aggregator values on this
                        // job's own copy of the channel, then applies the same key selection as
                        // above.
                        merchantChannel.NotifyURL = merchantChannel.AggNotifyURL;
                        merchantChannel.NotifySecretKey = merchantChannel.AggNotifySecretKey;
                        string hashKey = string.Empty;
                        if (!string.IsNullOrWhiteSpace(merchantChannel.NotifySecretKey))
                        {
                            hashKey = RC4DataEncryption.DecryptData(merchantChannel.NotifySecretKey);
                        }
                        else
                        {
                            hashKey = MwServerConstants.TerminalSecretKey;
                        }
                        resultAgg = SendNotificationToMerchant.Notifiy(new NotifyPaymentReq()
                        {
                            MerchantId = merchant.MerchantId.ToString("0"),
                            TerminalId = terminal.TerminalId.ToString("0"),
                            TxnType = transactionType,
                            DateTimeLocalTrxn = DateTime.Now.ToString("yyyyMMddHHmmss"),
                            AuthorizationDateTime = transaction.Date.GetValueOrDefault().ToString("yyyyMMddHHmmss"),
                            Message = transaction.ResponseCode == 0 ? "Approved" : "Declined",
                            PaidThrough = TransactionChannel.mVisa.ToString(),
                            SystemReference = referenceNumber.ToString(),
                            NetworkReference = response.RetrievalRefNr,
                            MerchantReference = merchantReference,
                            Amount = response.AmountTrxn,
                            Tip = transaction.TipAmount.GetValueOrDefault().ToString(),
                            Currency = response.CurrencyCode,
                            Status = transaction.ResponseCode == 0 ? "Success" : "Failed",
                            PayerAccount = MaskedCardNo,
                            ActionCode = transaction.ResponseCode == 0 ? MiGSConstants.SuccessActionCode : transaction.ResponseCode.ToString(),
                            SID = terminal.SID,
                            Token = terminal.Token
                        }, merchantChannel.AggNotifyURL, hashKey, merchant.MerchantRefId, terminal.NodeId);
                    }
                    // Example: when the merchant URL is absent its result stays Rejected, so the
                    // aggregator's result is saved whenever its numeric value is higher.
                    transaction.Reported = resultMerchant >= resultAgg ? resultMerchant : resultAgg;
                    TransactionDBHelper.SaveTransaction(transaction);
                }
                catch (Exception ex)
                {
                    // When the job parameter RetryCount equals 10, the transaction's reported
                    // state is set to Failed. The exception is rethrown so that Hangfire treats
                    // the attempt as failed.
                    if (context.GetJobParameter<int>("RetryCount") == 10)
                        TransactionDBHelper.UpdateTransactionReportedState(referenceNumber, (int)ReportedStateEnum.Failed);
                    LogManager.LogException(ex, CurrCommunicationLog);
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Uses AccountIdentification1 when it is present, and otherwise ACCT_ID1 from the VisaNet
        /// switch token. A failed parse leaves 0, so "12345" gives 12345 and "ABC" gives 0, which
        /// means there is no order.
        /// </summary>
        private long GetQrOrderId(string accountIdentification1, List<Token> base24Tokens)
        {
            long orderId = 0;
            if (!string.IsNullOrWhiteSpace(accountIdentification1))
            {
                Int64.TryParse(accountIdentification1, out orderId);
            }
            else
            {
                var visaToken = TokenParser.GetVisaNetSwitchTokenData(base24Tokens);
                if (visaToken != null)
                {
                    Int64.TryParse(visaToken.ACCT_ID1, out orderId);
                }
            }

            return orderId;
        }

        /// <summary>
        /// Puts the currency before the amount: ("15.00", "USD") gives "USD 15.00".
        /// </summary>
        protected string FormatAmount(string amount, string currencyCode)
        {
            return String.Format("{0} {1}", currencyCode, amount);
        }
        /// <summary>
        /// Looks up the resource named after the enum value in the culture for the given language.
        /// It returns an empty string when the resource is missing or blank, so the formatted
        /// notification text is then empty.
        /// </summary>
        protected string GetNotificationMessage(NotificationMessagesEnum messageKey, CUBELang lang)
        {
            CultureInfo culture = GetCulture(lang);

            object result = Common.Constants.Resources.NotificationMessages.ResourceManager.GetObject(messageKey.ToString(), culture);
            if (result != null && !string.IsNullOrWhiteSpace(result.ToString()))
            {
                return result.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Maps four message-type constants to notification channels. Any other ID, including zero
        /// or a negative one, gives NotSet.
        /// </summary>
        private int MapTransactionTypeToChannel(int typeId)
        {
            int retValue = (int)UserNotificationChannelEnum.NotSet;
            if (typeId > 0)
            {
                if (typeId == MessageTypeConstants.MT200)
                {
                    retValue = (int)UserNotificationChannelEnum.Transactions;
                }
                else if (typeId == MessageTypeConstants.MT700)
                {
                    retValue = (int)UserNotificationChannelEnum.UserManagement;
                }
                else if (typeId == MessageTypeConstants.MT600)
                {
                    retValue = (int)UserNotificationChannelEnum.CompensationAgreement;
                }
                else if (typeId == MessageTypeConstants.MT220)
                {
                    retValue = (int)UserNotificationChannelEnum.BalanceAndSettlement;
                }
            }
            return retValue;
        }
        /// <summary>
        /// Fetches the MDR stored for the transaction and the acquirer fees for this merchant,
        /// bank, type and currency. These go into TransactionManager.CalcNetSettlement, and the
        /// result is committed through ValidateShadowBalance.ShadowBalanceSuccess. The returned
        /// flag replaces isShadowUpdated.
        /// </summary>
        private void ShadowBalanceSuccess(ExecuteTransactionRes responseFromExternalResponse, Transaction transaction, int trxnTypeId)
        {
            ValidateShadowBalance validateShadowBalance = new ValidateShadowBalance();
            AMSService amsService = new AMSService();
            messageToBeLogged.AppendLine(string.Format("-------------------------------------------Start of GetMDRValue {0}", DateTime.Now));
            decimal? mdrValue = amsService.GetMDRValue(transaction.ID);
            messageToBeLogged.AppendLine(string.Format("-------------------------------------------End of GetMDRValue {0}", DateTime.Now));
            ValidateShadowBalanceReq validateShadowBalanceReq = new ValidateShadowBalanceReq()
            {
                CurrentMerchant = merchant,
                TxnAmount = Convert.ToInt64(responseFromExternalResponse.AmountTrxn).ToString(),
                TrxnId = transaction.ID,
                TerminalId = Convert.ToString(terminal.TerminalId),
                TxnTypeId = trxnTypeId,
                NetAmount = TransactionManager.CalcNetSettlement(trxnTypeId,
                                        Convert.ToDecimal(responseFromExternalResponse.AmountTrxn), null, null,
                                        amsService.GetAcquirerFees(Convert.ToDecimal(responseFromExternalResponse.AmountTrxn), merchant.MerchantRefId, merchant.BankId.GetValueOrDefault(), trxnTypeId, Convert.ToInt32(responseFromExternalResponse.CurrencyCode)), mdrValue, merchant.BankId.GetValueOrDefault()),
                MDRValue = mdrValue,
                Transaction = transaction,
                CurrencyId = Convert.ToInt32(responseFromExternalResponse.CurrencyCode),
            };

            ValidateShadowBalanceRes validateShadowBalanceRes = validateShadowBalance.ShadowBalanceSuccess(validateShadowBalanceReq, false);
            this.isShadowUpdated = validateShadowBalanceRes.IsShadowUpdated;
        }

        /// <summary>
        /// Runs only when tokenization is enabled. It signs the request's MessageTypeID and
        /// DateTimeLocalTrxn with the tokenization secret, sends the clear consumer PAN to the
        /// tokenization service, and saves the returned token suffix against the given transaction
        /// ID. Failures are logged and do not affect the payment.
        /// </summary>
        private void SaveTokenInfo(ExecuteTransactionRes requestParameter, long braroNiaRefNo)
        {
            try
            {
                if (SysConfigurationManager.GetConfParamBool(ConfParameterConstants.TokenizationEnabled))
                {
                    CreatePaymentTokenReq tokenReq = new CreatePaymentTokenReq();
                    Dictionary<string, string> SecureHashinputsList = new Dictionary<string, string>();
                    SecureHashinputsList.Add(MwServerConstants.MessageTypeID, requestParameter.MessageTypeID);
                    SecureHashinputsList.Add(MwServerConstants.DateTimeLocalTrxn, requestParameter.DateTimeLocalTrxn);
                    // The hash input is built from the keys in sorted order, so it does not depend
                    // on the order they were added.
                    string composedData = ComposeData(SecureHashinputsList);
                    string secureHash = string.Empty;
                    secureHash = SecureHash.GenerateSecureHash(composedData, MwServerConstants.TokenizationSecretKey);
                    tokenReq.CardNumber = ConsumerPan;
                    tokenReq.SecureHash = secureHash;
                    tokenReq.PaymentMethod = (int)Pay91TransactionMediumLookup.Card;
                    tokenReq.MessageTypeID = requestParameter.MessageTypeID;
                    tokenReq.DateTimeLocalTrxn = requestParameter.DateTimeLocalTrxn;

                    CreatePaymentTokenRes res = TokenizationCommunicator.Instance.SendRequest<CreatePaymentTokenRes>
                        (tokenReq, TokenizationCommunicatorActions.CreatePaymentToken, base.RequestLanguage);
                    // A missing reply or any result other than Success throws, and the catch block
                    // logs it. A successful reply with a blank suffix saves nothing.
                    if (res == null || res.Success != SuccessEnum.Success)
                    {
                        throw new SOLRANEXBusinessException(MwServerConstants.ServerConnectionError);
                    }
                    if (res.Success == SuccessEnum.Success && !string.IsNullOrWhiteSpace(res.TokenPostFix))
                    {
                        TransactionsTokenDBHelper.SaveTransactionsToken(new TransactionsToken
                        {
                            OriginalTrxnId = braroNiaRefNo,
                            Token = res.TokenPostFix,
                            CreateDate = DateTime.Now
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, CurrCommunicationLog);
            }
        }
        /// <summary>
        /// Sorts the pairs by key and joins them as key=value separated by '&amp;'. For example,
        /// {B:2, A:1} gives "A=1&amp;B=2". Null or empty input gives an empty string. Trim then
        /// removes the trailing '&amp;'.
        /// </summary>
        private string ComposeData(Dictionary<string, string> requestParameters)
        {
            if (requestParameters == null)
            {
                return string.Empty;
            }
            string composedData = string.Empty;
            requestParameters = requestParameters.OrderBy(pair => pair.Key).ToDictionary(pair => pair.Key, pair => pair.Value);// Sorting KVP according to Key => Value
            foreach (KeyValuePair<string, string> kvp in requestParameters)
            {
                composedData += string.Format("{0}={1}&", kvp.Key, kvp.Value);
            }
            return composedData.Trim(new char[] { '&' });
        }

        /// <summary>
        /// When a QR order was loaded, it confirms the mVisa order only if the reply carried the
        /// success code, and always sets the QR order's transaction ID. It can optionally ask the
        /// pay interface to check status. When an external OrderId exists, it confirms the order
        /// with the invoice service using the retrieval reference number and txnId. Errors are
        /// logged only.
        /// </summary>
        private void UpdatePaymentOrderStatus(T requestParameter, Merchant merchant, Terminal terminal, string referenceNumber)
        {
            try
            {
                if (qrOrder != null)
                {
                    if (mVisaOrder != null && ActionCodeForResponse == MiGSConstants.SuccessActionCode)
                    {
                        mVisaOrder.mVisaTransactionId = mVisaTranasctionId;
                        mVisaOrder.Status = (int)PaymentOrderTransactionStatus.Confirmed;
                        mVisaOrderDBHelper.SavemVisaOrder(mVisaOrder);
                    }

                    qrOrder.TransactionId = txnId;
                    QROrderDBHelper.SaveQROrder(qrOrder);

                    bool useSignalR = false;
                    // A missing or unparsable setting leaves useSignalR false, so the status check
                    // is skipped.
                    bool.TryParse(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.IsUseSignalR), out useSignalR);

                    if (useSignalR && qrOrder != null && qrOrder.OrderSource == (int)QROrderSource.BraroNiaService)
                    {
                        try
                        {
                            CheckStatusReq checkStatusRequest = new CheckStatusReq();
                            checkStatusRequest.OrderKey = qrOrder.OrderId;
                            PayInterfaceCommunicator.Instance.SendRequest<CheckStatusRes>(checkStatusRequest,
                                PayInterfaceCommunicatorServices.CheckStatus, base.RequestLanguage, true);

                        }
                        catch (Exception ex) { LogManager.LogException(ex, CurrCommunicationLog); }
                    }

                    if (!string.IsNullOrWhiteSpace(qrOrder.OrderId))
                    {
                        ConfirmPaymentOrderExternalReq req = new ConfirmPaymentOrderExternalReq();
                        req.OrderId = qrOrder.OrderId;
                        // Sends the transaction source as the text "2". RevertPaymentOrderStatus
                        // sends the same value.
                        req.BraroNiaTxnSource = Convert.ToString(2);
                        req.PaymentRefNumber = referenceNumber;
                        req.BraroNiaRefNo = txnId;
                        // The merchant email is taken from the first merchant user profile, and
                        // only when that setting is enabled.
                        if (SysConfigurationManager.GetConfParamBool(ConfParameterConstants.SendOrderNotificationToMerchant))
                        {
                            var userProfiles = UserProfileDBHelper.GetMerchantUserProfiles(merchant.MerchantRefId);
                            if (userProfiles != null && userProfiles.Any())
                            {
                                req.MerchantEmail = userProfiles.First().Email;
                            }
                        }

                        var res = InvoiceCloudCommunicator.Instance.SendRequest<ConfirmPaymentOrderExternalRes>(req, InvoiceCloudCommunicatorServices.ConfirmPaymentOrder, base.RequestLanguage);
                        if (res == null || !res.Success)
                        {
                            throw new SOLRANEXSystemException(res?.Message ?? MwServerConstants.ServerConnectionError);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, CurrCommunicationLog);
            }
        }

        /// <summary>
        /// Undoes UpdatePaymentOrderStatus after a cashout. It sets the mVisa order back to Pending
        /// with no transaction, clears the QR order's transaction ID, and calls the invoice
        /// service's revert action when an external OrderId exists. Errors are logged and not
        /// rethrown.
        /// </summary>
        protected void RevertPaymentOrderStatus(string referenceNumber)
        {
            try
            {
                if (qrOrder != null)
                {
                    if (mVisaOrder != null)
                    {
                        mVisaOrder.mVisaTransactionId = null;
                        mVisaOrder.Status = (int)PaymentOrderTransactionStatus.Pending;
                        mVisaOrderDBHelper.SavemVisaOrder(mVisaOrder);
                    }

                    qrOrder.TransactionId = null;
                    QROrderDBHelper.SaveQROrder(qrOrder);

                    if (!string.IsNullOrWhiteSpace(qrOrder.OrderId))
                    {
                        ConfirmPaymentOrderExternalReq req = new ConfirmPaymentOrderExternalReq();
                        req.OrderId = qrOrder.OrderId;
                        req.BraroNiaTxnSource = Convert.ToString(2);
                        req.PaymentRefNumber = referenceNumber;

                        var res = InvoiceCloudCommunicator.Instance.SendRequest<ConfirmPaymentOrderExternalRes>(req, InvoiceCloudCommunicatorServices.ConfirmPaymentOrderRevert, base.RequestLanguage);
                        if (res == null || !res.Success)
                        {
                            throw new SOLRANEXSystemException(res?.Message ?? MwServerConstants.ServerConnectionError);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, CurrCommunicationLog);
            }
        }
    }
}
