/*
 * Runs one wallet transaction request through validation, storage, balance bookkeeping and
 * notification. ValidateRequest checks required fields. BeforeExecute optionally checks the secure
 * hash, then loads the merchant and terminal into instance fields, plus the sender side for
 * service codes 03, 05 and 09. Execute reads those fields and isRequestValid, so the three must
 * run in that order on one instance. Execute stores the receiver transaction, and for those codes
 * a second sender transaction, while holding a static lock; it then hands fees, payment-order
 * updates, refund details and notifications to Hangfire background jobs. Progress lines gather in
 * messageToBeLogged and are written once at the end of Execute.
 */
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.BalanceManagement;
using Common.Message.CubeMessages.PayLink;
using Common.Message.Framework.core;
using Common.Message.IntegrationMessages;
using Common.Message.IntegrationMessages.Invoice;
using Common.Message.IntegrationMessages.PayInterface;
using Common.Message.PWMSMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.PayLinkManagement;
using SOLRANEX.Security;
using SOLRANEX.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Constants;
using System.Text;
using Hangfire;
using Hangfire.Server;

namespace SOLRANEX.PWMSManagement
{
    /// <summary>
    /// It is the operation supported by PWMS
    /// </summary>
    /// <typeparam name="T">Wallet request [sub class of common messages]</typeparam>
    /// <typeparam name="R">Wallet response [sub class of common messages]</typeparam>
    public class ExecuteWallet<T, R> : CubeOperationBase<T, R>
        where T : WalletTrxnReq, new()
        where R : WalletTrxnRes, new()
    {
        /// <summary>
        /// Get or set current communication log id 
        /// </summary>
        private long currCommunicationLog;

        /// <summary>
        /// Flag to determine if request is valid or not
        /// </summary>
        private bool isRequestValid;

        /// <summary>
        /// Bank identifier is loaded to be supported while fetching for settings and configuration parameters 
        /// </summary>
        private long? bankId;

        /// <summary>
        /// Exception which caught while validating the request
        /// </summary>
        private Exception validationEx;

        /// <summary>
        /// Contains all transaction log status before saving it into log string at the end of operation
        /// </summary>
        private StringBuilder messageToBeLogged = new StringBuilder();

        /// <summary>
        /// Current merchant recieved assigned from request terminal
        /// </summary>
        private Merchant merchant;

        /// <summary>
        /// Current terminal recieved assigned from request terminal
        /// </summary>
        private Terminal terminal;

        /// <summary>
        /// Sender Merchant received assigned from request terminal
        /// </summary>
        private Merchant senderMerchant;

        /// <summary>
        /// Sender Terminal received assigned from request terminal
        /// </summary>
        private Terminal senderTerminal;

        /// <summary>
        /// Sender Merchant Terminal recieved assigned from request terminal
        /// </summary>
        private TerminalMerchant senderMerchantTerminal;

        /// <summary>
        /// Current merchant terminal recieved assigned from request terminal
        /// </summary>
        private TerminalMerchant merchantTerminal;

        /// <summary>
        /// Instance variable to save and retrieve transaction id
        /// </summary>
        private long trxnId;

        /// <summary>
        /// Found merchant channel
        /// </summary>
        private FetchMerchantChannelRes merchantChannel;

        /// <summary>
        /// Found transaction locked and can be used in notification hits
        /// </summary>
        private Transaction transaction;

        /// <summary>
        /// Transaction cleared of all other related transaction to not be hit unnecessary
        /// </summary>
        private Transaction transactionNotification;

        /// <summary>
        /// Sender transaction locked and can be used in notification hits
        /// </summary>
        private Transaction senderTransaction;

        /// <summary>
        /// Transaction cleared of all other related transaction to not be hit unnecessary
        /// </summary>
        private Transaction senderTransactionNotification;

        /// <summary>
        /// Current QROrder received assigned from request Order
        /// </summary>
        private QROrder qrOrder;

        /// <summary>
        /// Transaction Locking object to prevent concurrency related errors
        /// </summary>
        public static readonly object txnLock = new object();

        /// <summary>
        /// Fill communication log object
        /// </summary>
        /// <param name="request">Request</param>
        /// <returns>Communication log filled from request, merchant and terminal</returns>
        public override CommunicationLog FillCommunicationLogObj(T request)
        {
            // merchant and terminal are read with ?. because the catch in Execute builds this log
            // even when validation failed before ValidateTerminalWithMerchant could load them.
            // TransactionLogId takes trxnId, which Execute sets to the sender transaction's ID
            // only for service codes 03, 05 and 09; otherwise it keeps its current value, 0 on a
            // fresh instance.
            return new CommunicationLog()
            {
                RequestDateTime = request.DateTimeLocalTrxn,
                TransactionLogId = trxnId,
                MerchantRefId = merchant?.MerchantRefId,
                TerminalNodeId = terminal?.NodeId
            };
        }

        /// <summary>
        /// Validate request Operation 
        /// </summary>
        /// <param name="requestParameter">Request</param>
        protected override void ValidateRequest(T requestParameter)
        {
            // Opens the log block that Execute closes. Every later stage appends timestamped lines
            // to the same StringBuilder, and LogManager.LogMessage writes it out once at the end
            // of Execute.
            messageToBeLogged.AppendLine(string.Format("-------------------------------------------Start of ExecuteWallet {0}", DateTime.Now));
            messageToBeLogged.AppendLine(string.Format("TransactionID: {0} ", requestParameter.ReferenceNumber));

            messageToBeLogged.AppendLine(string.Format("Cube: Before ValidateRequest {0} ", DateTime.Now));
            // ValidateRequiredFields does not throw: it stores any failure in validationEx and
            // returns false, and every later stage tests this flag.
            isRequestValid = ValidateRequiredFields(requestParameter);
            messageToBeLogged.AppendLine(string.Format("Cube: After ValidateRequest and isRequestValid = {0} at {1} ", isRequestValid, DateTime.Now));

        }

        /// <summary>
        /// Before Execute Operation
        /// </summary>
        /// <param name="requestParameter">Request</param>
        /// <param name="responseParameter">Response</param>
        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            // When required fields were missing, all lookups are skipped, so merchant, terminal
            // and bankId stay null and Execute throws InvalidRequest wrapping validationEx.
            if (isRequestValid)
            {
                messageToBeLogged.AppendLine(string.Format("Cube: Before FillInternalRequest {0} ", DateTime.Now));
                FillInternalRequest(requestParameter);
                messageToBeLogged.AppendLine(string.Format("Cube: After FillInternalRequest {0} ", DateTime.Now));

                // bool.Parse accepts only true or false text in any letter case, so the
                // SecureHashEnabled parameter must hold one of those. When it is true, the hash is
                // checked before any database lookup of the merchant or terminal.
                if (bool.Parse(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.SecureHashEnabled ) ))
                {
                    isRequestValid = ValidateRequestSecureHash(requestParameter);
                }

                // The merchant and terminal lookup runs only if the hash passed or was not
                // checked. On success it also fills the bankId field, which StoreTransaction later
                // reads for the validity settings of a new QR order.
                if (isRequestValid)
                {
                    isRequestValid = ValidateTerminalWithMerchant(requestParameter, out bankId);
                }
            }
        }

        /// <summary>
        /// Execute operation
        /// </summary>
        /// <param name="requestParameter">Request</param>
        /// <param name="responseParameter">Response</param>
        protected override void Execute(T requestParameter, R responseParameter)
        {
            try
            {
                // A false flag from any validation stage becomes an exception here, so the catch
                // below builds and logs the failed response; validationEx carries the original
                // cause as the inner exception.
                if (!isRequestValid)
                {
                    throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest, validationEx);
                }

                // The service code maps to a processing code. The transaction type is the single
                // cached entry with that processing code and message type MT700; Single throws if
                // there are none or several, and the catch turns that into a failed response.
                var processingCode = TransactionTypeUtility.GetProcessingCode(requestParameter.ServiceCode);
                var txnType = CacheManager.Instance.TransactionTypesList
                    .Single(x => x.ProcessingCode == Convert.ToString(processingCode)
                        && x.MessageTypeID == MessageTypeConstants.MT700.ToString());

              
                //Start transaction for feeAmount as a business exception
                if (requestParameter.IsLogForBusinessExp)
                {
                    // Business-exception requests only record a transaction flagged with
                    // WalletErrorCode.BusinessException. This branch writes no duplicate check,
                    // takes no lock, updates no balance, sends no notifications and saves no
                    // communication log.
                    StoreBussinessExceptionTransaction(requestParameter.AmountTrxn, merchant, terminal, txnType.TransactionTypeId, requestParameter.ReferenceNumber);
                }
                else
                {
                    var isTransactionSaved = false;

                   
                       
                    // txnLock is static, so every instance of this closed generic type in the
                    // process shares it. Holding it across the duplicate check and
                    // StoreTransaction keeps two concurrent requests with the same reference from
                    // both passing the check and both storing. The database reads and writes and
                    // the shadow balance call inside it mean requests of this type pass through
                    // this block one at a time.
                    lock (txnLock)
                    {
                        // An explicit OrderId is tried first; Convert.ToInt64 throws on
                        // non-numeric text, which fails the request through the catch. Only when
                        // no order was found that way, or none was given, is the order looked up
                        // by a positive PWMSTxnId.
                        if (!string.IsNullOrEmpty(requestParameter.OrderId))
                            qrOrder = QROrderDBHelper.GetQROrder(Convert.ToInt64(requestParameter.OrderId));

                        if (qrOrder == null && requestParameter.PWMSTxnId > 0)
                            qrOrder = QROrderDBHelper.GetQROrderByPWMSTxnId(requestParameter.PWMSTxnId);

                        // Duplicate detection: an earlier transaction with the same external
                        // receipt number counts as this request only when both its type and its
                        // merchant match. The same reference under another type or merchant still
                        // creates a new transaction.
                        var originalTransactions = TransactionDBHelper
                            .GetTransactionsByExternalReceiptNumber(requestParameter.ReferenceNumber);
                       
                        if (originalTransactions != null && originalTransactions.Count > 0)
                        {
                            foreach (var item in originalTransactions)
                            {
                                if (item.TxnTypeId == txnType.TransactionTypeId && 
                                    item.MerchantRefId == merchant.MerchantRefId)
                                {
                                    isTransactionSaved = true;
                                    messageToBeLogged.AppendLine(string.Format("Cube: Transaction Already Executed {0} ", item.ID));
                                    // A replayed request gets the ID of the first matching stored
                                    // transaction as its reference, and it skips storage, balance
                                    // updates and notifications below.
                                    responseParameter.ReferenceNumber = item.ID;
                                    // For service codes 11, 08 and 09, a replay still reports the
                                    // bank's multi-refund setting, matching what the refund branch
                                    // further down reports for a first-time request.
                                    if (requestParameter.ServiceCode == "11" ||
                                        requestParameter.ServiceCode == "08" ||
                                        requestParameter.ServiceCode == "09")
                                    {
                                        var bankId = merchant.BankId.Value;
                                        bool EnableMultiRefundPerBank = SysConfigurationManager.EnableMultiRefundTransactionPerBank(bankId);
                                        responseParameter.EnableMultiRefundPerBank = EnableMultiRefundPerBank;
                                    }
                                    break;
                                }
                            }
                        }

                        if (!isTransactionSaved)
                        {
                            // Loaded before storing so that the enqueued UpdateNotificationStatus
                            // job receives the notification object itself. Without a positive
                            // PWMSTxnId it stays null and no update job is enqueued.
                            UserNotification userNotificationToUpdate = null;

                            if (requestParameter.PWMSTxnId > 0)
                            {
                                userNotificationToUpdate = UserNotificationDBHelper.GetUserNotification(null, requestParameter.PWMSTxnId);
                            }

                            // Uses the same filter as txnType above; the two names are used
                            // interchangeably below.
                            var transactionType = CacheManager.Instance.TransactionTypesList
                                    .Single(x => x.ProcessingCode == Convert.ToString(processingCode)
                                        && x.MessageTypeID == MessageTypeConstants.MT700.ToString());

                            List<Transaction> originalTransactions2 = null;
                            // Original transactions are loaded by OriginalTahweelTransactionId
                            // only for refund types and cash requests. StoreTransaction uses them
                            // to set OriginalTxnId and, for non-partial refunds, to mark the
                            // originals refunded. For any other type the list stays null and
                            // StoreTransaction skips that step.
                            if (transactionType.IsRefund || transactionType.TransactionTypeId == (int)TransactionTypeLookup.CashRequest || transactionType.TransactionTypeId == (int)TransactionTypeLookup.Refund)
                            {
                                originalTransactions2 = TransactionDBHelper.GetTransactionsByExternalReceiptNumber(requestParameter.OriginalTahweelTransactionId);
                            }

                            // Cash requests check and reserve shadow balance before anything is
                            // stored, so a rejected limit throws out of the lock with no
                            // transaction written. The amount checked is the sum of amount, fee
                            // and tip: for example, 5000 + 200 + 0 is sent as "5200".
                            if (txnType.TransactionTypeId == (int)TransactionTypeLookup.CashRequest)
                            {
                                decimal notificationAmount = requestParameter.AmountTrxn + requestParameter.FeeAmount + requestParameter.TipAmount;
                                ValidateShadowBalance service = new ValidateShadowBalance();
                                messageToBeLogged.AppendLine(string.Format("Cube: Before ShadowBalanceCheckLimit {0} ", DateTime.Now));
                                ValidateShadowBalanceRes validateShadowBalanceRes = service.ShadowBalanceCheckLimit(new ValidateShadowBalanceReq()
                                {
                                    CurrentMerchant = merchant,
                                    TxnAmount = notificationAmount.ToString(),
                                    TerminalId = Convert.ToString(terminal.TerminalId),
                                    TxnTypeId = (int)TransactionTypeLookup.CashRequest,
                                    CurrencyId = Convert.ToInt32(SOLRANEXConstants.EGPCurrencyCode)
                                }, true, false);
                                messageToBeLogged.AppendLine(string.Format("Cube: After ShadowBalanceCheckLimit {0} ", DateTime.Now));
                                // The request fails unless the check both succeeded and actually
                                // updated the shadow balance. The business exception reaches the
                                // outer catch, which marks the response Failed.
                                if (!validateShadowBalanceRes.Success || !validateShadowBalanceRes.IsShadowUpdated)
                                {
                                    throw new SOLRANEXBusinessException(validateShadowBalanceRes.ErrorMessage);
                                }
                            }

                            messageToBeLogged.AppendLine(string.Format("Cube: Before StoreTransaction {0} ", DateTime.Now));
                            // Stores the receiver-side transaction. The first tuple item is the
                            // stored transaction, used for balance and refund work. The second
                            // comes from Shallowcopy and is kept for the notification jobs, which
                            // update and save it.
                            var trxns = StoreTransaction(requestParameter.AmountTrxn, requestParameter.FeeAmount, requestParameter.TipAmount,
                                requestParameter.SenderMobileNumber, requestParameter.ReferenceNumber, requestParameter.SenderName,
                                merchant, terminal, merchantTerminal, transactionType.TransactionTypeId, currCommunicationLog, requestParameter.PWMSTxnId, requestParameter.TahweelSchemeName, requestParameter.OriginalTahweelTransactionId, originalTransactions2, requestParameter.PayerAccount, requestParameter.OrderId, requestParameter.AdditionalDataField);
                            transaction = trxns.Item1;
                            transactionNotification = trxns.Item2;
                            messageToBeLogged.AppendLine(string.Format("Cube: After StoreTransaction {0} ", DateTime.Now));

                            // The response reference is the receiver transaction's database ID;
                            // the sender branches below do not change it.
                            responseParameter.ReferenceNumber = transaction.ID;

                            if (transactionType.IsRefund)
                            {
                                // Refund details are written by a background job only when the
                                // request names a refund source. The receiver transaction ID goes
                                // into the job and is stored as OriginalTxnId.
                                if (requestParameter.RefundSource != null)
                                {
                                    messageToBeLogged.AppendLine(string.Format("Cube: Before SaveRefundTransactionDetails {0} ", DateTime.Now));
                                    BackgroundJob.Enqueue(() => InsertRefundTransactionDetails(requestParameter, responseParameter.ReferenceNumber));
                                    messageToBeLogged.AppendLine(string.Format("Cube: After SaveRefundTransactionDetails {0} ", DateTime.Now));
                                }
                            }

                            // Enqueued for every newly stored request. The job returns without
                            // work unless PWMSTxnId is positive and a payment order with an
                            // OrderId is found for it.
                            BackgroundJob.Enqueue(() => UpdatePaymentOrderStatus(requestParameter, merchant, terminal));

                            if (requestParameter.PWMSTxnId > 0)
                            {
                                // Marks the loaded user notification as paid in the background;
                                // the job ignores a null or already-paid notification.
                                BackgroundJob.Enqueue(() => UpdateNotificationStatus(userNotificationToUpdate));
                            }

                            if (requestParameter.ServiceCode == "03")
                            {
                                // Code 03 also stores a sender-side transaction against the sender
                                // merchant, terminal and link loaded by
                                // ValidateTerminalWithMerchant, with the type for processing code
                                // PC3. This record stores the receiver's mobile number and the
                                // receiver's name. It passes PWMSTxnId 0 and no order id, so
                                // StoreTransaction neither updates nor creates a QR order for it.
                                var senderTransType = CacheManager.Instance.TransactionTypesList
                                    .Single(x => x.ProcessingCode == ProcessingCodeConstants.PC3.ToString()
                                        && x.MessageTypeID == MessageTypeConstants.MT700.ToString());
                                messageToBeLogged.AppendLine(string.Format("Cube: Before StoreTransaction in case M2MSendReceive {0} ", DateTime.Now));
                                var senderTrxns = StoreTransaction(requestParameter.AmountTrxn,
                                   requestParameter.FeeAmount, requestParameter.TipAmount, requestParameter.ReceiverMobileNumber, requestParameter.ReferenceNumber, requestParameter.ReceiverName,
                                   senderMerchant, senderTerminal, senderMerchantTerminal,
                                   senderTransType.TransactionTypeId, currCommunicationLog, 0, requestParameter.TahweelSchemeName, requestParameter.OriginalTahweelTransactionId, originalTransactions2, requestParameter.PayerAccount);
                                senderTransaction = senderTrxns.Item1;
                                senderTransactionNotification = senderTrxns.Item2;
                                messageToBeLogged.AppendLine(string.Format("Cube: After StoreTransaction in case M2MSendReceive {0} ", DateTime.Now));
                                // trxnId now holds the sender transaction ID, which the sender
                                // notification jobs and the communication log use.
                                trxnId = senderTransaction.ID;
                            }
                            else if (requestParameter.ServiceCode == "05")
                            {
                                // Code 05 stores the sender-side transaction with the type for
                                // processing code PC5. It pairs ReceiverMobileNumber with
                                // SenderName, and like code 03 it skips QR order bookkeeping.
                                var senderTransType = CacheManager.Instance.TransactionTypesList
                                    .Single(x => x.ProcessingCode == ProcessingCodeConstants.PC5.ToString()
                                        && x.MessageTypeID == MessageTypeConstants.MT700.ToString());
                                messageToBeLogged.AppendLine(string.Format("Cube: Before StoreTransaction in case DepositSendReceive {0} ", DateTime.Now));
                                var senderTrxns = StoreTransaction(requestParameter.AmountTrxn,
                                     requestParameter.FeeAmount, requestParameter.TipAmount, requestParameter.ReceiverMobileNumber, requestParameter.ReferenceNumber, requestParameter.SenderName,
                                     senderMerchant, senderTerminal, senderMerchantTerminal,
                                     senderTransType.TransactionTypeId, currCommunicationLog, 0, requestParameter.TahweelSchemeName, requestParameter.OriginalTahweelTransactionId, originalTransactions2, requestParameter.PayerAccount);
                                senderTransaction = senderTrxns.Item1;
                                senderTransactionNotification = senderTrxns.Item2;
                                trxnId = senderTransaction.ID;
                                messageToBeLogged.AppendLine(string.Format("Cube: After StoreTransaction in case DepositSendReceive {0} ", DateTime.Now));
                            }
                            else if (requestParameter.ServiceCode == "09")
                            {
                                // Code 09 stores the sender-side transaction with the type for
                                // processing code PC8 and sets trxnId to its ID, as codes 03 and
                                // 05 do.
                                var senderTransType = CacheManager.Instance.TransactionTypesList
                                   .Single(x => x.ProcessingCode == ProcessingCodeConstants.PC8.ToString()
                                       && x.MessageTypeID == MessageTypeConstants.MT700.ToString());
                                messageToBeLogged.AppendLine(string.Format("Cube: Before StoreTransaction in case M2MRefundSendReceive {0} ", DateTime.Now));
                                var senderTrxns = StoreTransaction(requestParameter.AmountTrxn,
                                     requestParameter.FeeAmount, requestParameter.TipAmount, requestParameter.ReceiverMobileNumber, requestParameter.ReferenceNumber, requestParameter.SenderName,
                                     senderMerchant, senderTerminal, senderMerchantTerminal,
                                     senderTransType.TransactionTypeId, currCommunicationLog, 0, requestParameter.TahweelSchemeName, requestParameter.OriginalTahweelTransactionId, originalTransactions2, requestParameter.PayerAccount);
                                senderTransaction = senderTrxns.Item1;
                                senderTransactionNotification = senderTrxns.Item2;
                                messageToBeLogged.AppendLine(string.Format("Cube: After StoreTransaction in case M2MRefundSendReceive {0} ", DateTime.Now));
                                trxnId = senderTransaction.ID;

                                if (requestParameter.RefundSource != null)
                                {
                                    // Code 09 also writes refund details keyed to the sender
                                    // transaction ID, in addition to any receiver-side refund job
                                    // enqueued above.
                                    BackgroundJob.Enqueue(() => InsertRefundTransactionDetails(requestParameter, trxnId));
                                }
                            }

                            if (requestParameter.ServiceCode == "04" ||
                                requestParameter.ServiceCode == "00" ||
                                requestParameter.ServiceCode == "03")
                            {
                                // For codes 04, 00 and 03, a refund shadow balance row for the
                                // receiver transaction starts with zero running debit and zero
                                // count. The ID is evaluated when the job is enqueued, after
                                // StoreTransaction has set it.
                                BackgroundJob.Enqueue(() => RefundShadowBalanceDBHelper.RefundShadowBalanceInsert(new RefundShadowBalance()
                                {
                                    TxnId = this.transaction.ID,
                                    RunningDR = Convert.ToDecimal(0),
                                    RunningDRCount = 0,
                                }));
                            }
                            else if ((requestParameter.ServiceCode == "11" ||
                                requestParameter.ServiceCode == "08" ||
                                requestParameter.ServiceCode == "09") && (senderTransaction ?? transaction).OriginalTxnId.HasValue)
                            {
                                // This branch covers codes 11, 08 and 09 and runs only when
                                // StoreTransaction gave an OriginalTxnId to the sender
                                // transaction, or to the receiver one when there is no sender
                                // transaction. The original id and the bank are taken from that
                                // same side.
                                var OriginalTxnId = senderTransaction != null ? senderTransaction.OriginalTxnId.Value : transaction.OriginalTxnId.Value;
                                var bankId = senderTransaction != null ? senderMerchant.BankId.Value : merchant.BankId.Value;
                                bool EnableMultiRefundPerBank = SysConfigurationManager.EnableMultiRefundTransactionPerBank(bankId);

                                responseParameter.EnableMultiRefundPerBank = EnableMultiRefundPerBank;
                                decimal refundedAmountForTransaction = TransactionDBHelper.GetTotalAmountRefundForTransaction(OriginalTxnId);
                                var ams = AMSTransactionsDBHelper.GetAMSTransactionByTxnId(OriginalTxnId);

                                // The originals are marked refunded when the refunds recorded so
                                // far equal the AMS consumer amount, or when the bank does not
                                // allow multiple refunds. For example, with a consumer amount of
                                // 1000 and multi-refund enabled, a total of 400 leaves them
                                // unmarked and a total of 1000 marks them.
                                if (refundedAmountForTransaction == ams.ConsumerAmount || !EnableMultiRefundPerBank)
                                {
                                    var originalTransaction = TransactionDBHelper.GetTransactionsByExternalReceiptNumber(requestParameter.OriginalTahweelTransactionId);

                                    foreach (var item in originalTransaction)
                                    {
                                        item.IsRefunded = true;
                                        TransactionDBHelper.SaveTransaction(item);
                                    }
                                }

                                // The amount recorded against the original's refund shadow balance
                                // is this request's AmountTrxn, without fee or tip.
                                BackgroundJob.Enqueue(() => RefundShadowBalanceDBHelper.UpdateRefundShadowBalance(new RefundShadowBalanceReq()
                                {
                                    TxnId = OriginalTxnId,
                                    RefundTrxnAmount = requestParameter.AmountTrxn,
                                    MethodId = 1,
                                }));
                            }
                            // Notifications are enqueued only after all stores, so the jobs
                            // receive the final transaction objects and IDs; the jobs themselves
                            // run later, outside the lock.
                            SendNotifications(requestParameter, responseParameter, txnType);

                            messageToBeLogged.AppendLine(string.Format("Cube: Before ShadowBalanceSucess {0} ", DateTime.Now));
                            // Balance bookkeeping runs for the receiver transaction and, for codes
                            // 03, 05 and 09, for the sender one with the same fee and tip.
                            // ShadowBalanceSucess does nothing unless the transaction's
                            // ResponseCode is 0.
                            ShadowBalanceSucess(transaction, merchant, requestParameter.FeeAmount, requestParameter.TipAmount);
                            messageToBeLogged.AppendLine(string.Format("Cube: After ShadowBalanceSucess {0} ", DateTime.Now));

                            if (requestParameter.ServiceCode == "03" ||
                                requestParameter.ServiceCode == "05" ||
                                requestParameter.ServiceCode == "09")
                            {
                                ShadowBalanceSucess(senderTransaction, senderMerchant, requestParameter.FeeAmount, requestParameter.TipAmount);
                            }
                        }
                        // The serialized response is set inside the lock on both the new and the
                        // replayed path.
                        InternalResponse = JsonConvert.SerializeObject(responseParameter);
                    }
                       

                        bool isUsSignalR = false;
                        // TryParse leaves the flag false when the IsUseSignalR parameter is
                        // missing or not boolean text.
                        bool.TryParse(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.IsUseSignalR), out isUsSignalR);

                        // The status check is enqueued only for orders with source
                        // RetailWebPortal. It also runs for replays, because qrOrder was loaded
                        // before the duplicate check.
                        if (isUsSignalR && qrOrder != null && qrOrder.OrderSource == (int)OrderSource.RetailWebPortal)
                        {
                            BackgroundJob.Enqueue(() => CheckTxnStatus(qrOrder));
                        }
                    
                    if (!isTransactionSaved)
                    {
                        // The communication log is saved only for newly stored transactions, and
                        // its ID replaces currCommunicationLog through the out parameter; a replay
                        // writes none here.
                        SaveCommunicationLogsAndExceptionLogs(FillCommunicationLogObj(requestParameter), out currCommunicationLog, requestParameter.PWMSTxnId);
                    }
                }
            }
            catch (Exception ex)
            {
                var errorMsg = string.Empty;
                // Every failure ends here, whether from validation, the limit check, a lookup or
                // the database. The response is marked Failed with the generic invalid-request
                // text and serialized as the internal response, and nothing is rethrown.
                responseParameter.MWActionCode = Convert.ToString((int)ActionCode.Failed);

                errorMsg = MwServerConstants.InvalidRequest;

                InternalResponse = JsonConvert.SerializeObject(responseParameter);

                // The communication log is saved first, so that its ID can link the exception
                // record and the encrypted response written below.
                SaveCommunicationLogsAndExceptionLogs(FillCommunicationLogObj(requestParameter), out currCommunicationLog, requestParameter.PWMSTxnId);

                var errorTicket = LogManager.LogException(ex, currCommunicationLog);

                // A positive error ticket prefixes the message: ErrorTicketFormat filled with the
                // ticket, then a colon and the invalid-request text. With no ticket, MWMessage is
                // not set.
                if (errorTicket > 0)
                {
                    messageToBeLogged.AppendLine(string.Format("Cube: There are an exception happened while executing ExecuteWallet at SOLRANEX with ID : {0} at {1} ",
                        errorTicket, DateTime.Now));

                    errorMsg = string.Format(MwServerConstants.ErrorTicketFormat, errorTicket) + ":" + errorMsg;
                    responseParameter.MWMessage = errorMsg;

                    // The failed response is encrypted with RC5DataEncryption and attached to the
                    // communication log only when that log was actually created.
                    if (currCommunicationLog > 0)
                    {
                        var encryptedData = RC5DataEncryption.EncryptData(Newtonsoft.Json.JsonConvert.SerializeObject(responseParameter));

                        LogManager.LogCommunicationMessageAsync(null, encryptedData, null, null, 0, null, null, null, null, 0, null, currCommunicationLog, null);
                    }
                }
            }

            

            // Reached on every outcome, because the catch does not rethrow: the collected lines go
            // onto the response and into the log under the name ExecuteWallet.
            messageToBeLogged.AppendLine(string.Format("-------------------------------------------End of ExecuteWallet {0}", DateTime.Now));
            responseParameter.MessageToBeLogged = messageToBeLogged;

            LogManager.LogMessage(messageToBeLogged, "ExecuteWallet");
        }

        public void CheckTxnStatus(QROrder qrOrder)
        {
            // Background job that sends a CheckStatus request through PayInterfaceCommunicator
            // with the order's OrderId as OrderKey. Errors are logged and rethrown, so the job is
            // marked failed and Hangfire's retry policy applies.
            try
            {
                var chekReq = new CheckStatusReq()
                {
                     OrderKey = qrOrder.OrderId
                };

                var payIntres = PayInterfaceCommunicator.Instance.SendRequest<CheckStatusRes>(chekReq, PayInterfaceCommunicatorServices.CheckStatus, RequestLanguage);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                throw ex;
            }
        }

        public void InsertRefundTransactionDetails(T requestParameter, long trxnId)
        {
            // Background job that records the refund reason, source and creator, with the given
            // transaction ID as OriginalTxnId. RefundSource.Value requires a source; both callers
            // in Execute enqueue this job only after checking that RefundSource is not null.
            try
            {
                RefundTransactionDetailsDBHelper.SaveRefundTransactionDetails(new RefundTransactionDetails()
                {
                    OriginalTxnId = trxnId,
                    RefundReason = requestParameter.RefundReason,
                    RefundSource = requestParameter.RefundSource.Value,
                    RefundUserCreatorId = requestParameter.RefundUserCreatorId
                });
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Sends notifications to sender and reciever for every operation
        /// </summary>
        /// <param name="requestParameter">Request</param>
        /// <param name="responseParameter">Response</param>
        /// <param name="txnType">Transaction type</param>
        private void SendNotifications(T requestParameter, R responseParameter, TransactionTypes txnType)
        {
            //Notification to sender and receiver
            Notify(requestParameter, responseParameter, txnType);
            // At most one of the three sender helpers acts, each keyed on its own service code
            // (03, 05 or 09), the same codes for which Execute stored a sender transaction. Notify
            // is called for every request and covers the receiver side.
            NotificationToSender_M2MSendReceive(requestParameter, txnType);
            SendNotificationToSender_DepositeSendReceive(requestParameter, txnType);
            SendNotificationToSender_M2MRefundSendReceive(requestParameter, txnType);
        }

        private void SendNotificationToSender_M2MRefundSendReceive(T requestParameter, TransactionTypes txnType)
        {
            // Code 09: the merchant callback uses the sender merchant, terminal and transactions
            // but the receiver transaction's type ID. The in-app notification shows ReceiverName
            // as the counterparty and trxnId, the sender transaction ID, as its transaction.
            if (requestParameter.ServiceCode == "09")
            {
                BackgroundJob.Enqueue(() => NotifyTransaction(requestParameter.FeeAmount, requestParameter.TipAmount, requestParameter.ReferenceNumber, senderMerchant, senderTerminal, txnType.TransactionTypeId, requestParameter.PayerAccount, senderTransactionNotification, (qrOrder != null ? qrOrder.MerchantReference : null), senderTransaction, null));
                BackgroundJob.Enqueue(() => NotificationToSender(requestParameter, txnType, requestParameter.ReceiverName, trxnId, senderTerminal, senderMerchant));
            }
        }

        private void SendNotificationToSender_DepositeSendReceive(T requestParameter, TransactionTypes txnType)
        {
            // Code 05 differs from 03 and 09 only in passing SenderName as the name shown in the
            // sender's in-app notification.
            if (requestParameter.ServiceCode == "05")
            {
                BackgroundJob.Enqueue(() => NotifyTransaction(requestParameter.FeeAmount, requestParameter.TipAmount, requestParameter.ReferenceNumber, senderMerchant, senderTerminal, txnType.TransactionTypeId, requestParameter.PayerAccount, senderTransactionNotification, (qrOrder != null ? qrOrder.MerchantReference : null), senderTransaction, null));
                BackgroundJob.Enqueue(() => NotificationToSender(requestParameter, txnType, requestParameter.SenderName, trxnId, senderTerminal, senderMerchant));
            }
        }

        private void NotificationToSender_M2MSendReceive(T requestParameter, TransactionTypes txnType)
        {
            // Code 03: the arguments are evaluated at enqueue time, so the jobs receive the sender
            // objects and the trxnId set by Execute's sender branch.
            if (requestParameter.ServiceCode == "03")
            {
                BackgroundJob.Enqueue(() => NotifyTransaction(requestParameter.FeeAmount, requestParameter.TipAmount, requestParameter.ReferenceNumber, senderMerchant, senderTerminal, txnType.TransactionTypeId, requestParameter.PayerAccount, senderTransactionNotification, (qrOrder != null ? qrOrder.MerchantReference : null), senderTransaction, null));
                BackgroundJob.Enqueue(() => NotificationToSender(requestParameter, txnType, requestParameter.ReceiverName, trxnId, senderTerminal, senderMerchant));
            }
        }

        /// <summary>
        /// Send notification to sender
        /// </summary>
        /// <param name="requestParameter">Request</param>
        /// <param name="txnType">Transaction type</param>
        /// <param name="senderName">Sender name</param>
        /// <param name="trxnId">Transaction id</param>
        /// <param name="terminal">Terminal</param>
        /// <param name="merchant">Merchant</param>
        public void NotificationToSender(T requestParameter, TransactionTypes txnType, string senderName, long trxnId, Terminal terminal, Merchant merchant)
        {
            try
            {
             
                // terminal.WalletAccountId.Value throws when the terminal has no wallet account;
                // like any failure here, it is logged and rethrown and the job fails. A parent
                // wallet makes the merchant the From party; otherwise the terminal is.
                var currentTerminalWallet = WalletAccountDBHelper.GetWalletAccountById(terminal.WalletAccountId.Value);
                UserNotification usrNotifiy = new UserNotification();
                usrNotifiy.Date = DateTime.Now;
                usrNotifiy.TransId = trxnId;
                if(currentTerminalWallet != null && currentTerminalWallet.IsParent)
                {
                    usrNotifiy.From = Convert.ToString(merchant.MerchantId);
                    usrNotifiy.FromName = merchant.MerchantName;
                }
                else
                {
                    usrNotifiy.From = Convert.ToString(terminal.TerminalId);
                    usrNotifiy.FromName = terminal.Name;
                }
               
                usrNotifiy.To = requestParameter.ReceiverMobileNumber;
                usrNotifiy.ToName = requestParameter.ReceiverName;
                decimal amountInEGP = 0;
                // The shown amount is amount plus fee plus tip, passed to ConvertFromPiaster with
                // two decimals. A non-positive AmountTrxn leaves it at 0 even when a fee or tip is
                // set.
                if (requestParameter.AmountTrxn > 0)
                    amountInEGP = AmountConverter.ConvertFromPiaster(Convert.ToDecimal(requestParameter.AmountTrxn + requestParameter.FeeAmount + requestParameter.TipAmount), 2);
                // The resource text receives the amount as {0}, with the currency label in front,
                // and the counterparty name as {1}. Refund types use Refund_Received and others
                // Payment_Received. N2 adds group separators, so 1234.5 becomes 1,234.50 under an
                // English culture.
                usrNotifiy.Message = string.Format(GetNotificationMessage((txnType.IsRefund) ? NotificationMessagesEnum.Refund_Received : NotificationMessagesEnum.Payment_Received, CUBELang.en), FormatAmount(string.Format("{0:N2}", amountInEGP), PWMSCommunicatorConstants.Currency), senderName);
                usrNotifiy.MessageAr = string.Format(GetNotificationMessage((txnType.IsRefund) ? NotificationMessagesEnum.Refund_Received : NotificationMessagesEnum.Payment_Received, CUBELang.ar), FormatAmount(string.Format("{0:N2}", amountInEGP), PWMSCommunicatorConstants.CurrencyAr), senderName);

                // Only the first merchant profile and the first terminal profile that have a push
                // token are notified. When none exist, no push is sent, but the notification is
                // still saved.
                var userProfileMerchant = UserProfileDBHelper.GetMerchantUserProfiles(merchant.MerchantRefId).FirstOrDefault(x => x.FBToken != null);
                var userProfileTerminal = UserProfileDBHelper.GetTerminalUserProfiles(terminal.NodeId).FirstOrDefault(x => x.FBToken != null);

                usrNotifiy.MerchantRefId = merchant.MerchantRefId;
                var userNotificationSaveId = UserNotificationDBHelper.SaveNotification(usrNotifiy);
                // A profile language of null or "en" selects the English text and any other value
                // the Arabic text. The channel is MapTransactionTypeToChannel(MT700), which
                // returns 2, and the saved notification ID travels with each push.
                if (userProfileMerchant != null)
                {
                   Framework.Manager.PushNotificationManager.NotifyAsync(userProfileMerchant.FBToken, MapTransactionTypeToChannel(MessageTypeConstants.MT700), (userProfileMerchant.Lang != null && userProfileMerchant.Lang != CUBELang.en.ToString()) ? usrNotifiy.MessageAr : usrNotifiy.Message, userNotificationSaveId, (userProfileMerchant.Lang != null && userProfileMerchant.Lang != CUBELang.en.ToString()) ? CUBELang.ar : CUBELang.en, trxnId.ToString());
                }
                if (userProfileTerminal != null)
                {
                    Framework.Manager.PushNotificationManager.NotifyAsync(userProfileTerminal.FBToken, MapTransactionTypeToChannel(MessageTypeConstants.MT700), (userProfileTerminal.Lang != null && userProfileTerminal.Lang != CUBELang.en.ToString()) ? usrNotifiy.MessageAr : usrNotifiy.Message, userNotificationSaveId, (userProfileTerminal.Lang != null && userProfileTerminal.Lang != CUBELang.en.ToString()) ? CUBELang.ar : CUBELang.en, trxnId.ToString());
                }
            }
            catch (Exception ex)
            {
              
                LogManager.LogException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Notify transaction creation
        /// </summary>
        /// <param name="requestParameter">Request</param>
        /// <param name="responseParameter">Response</param>
        /// <param name="txnType">Transaction type</param>
        private void Notify(T requestParameter, R responseParameter, TransactionTypes txnType)
        {
            // Hangfire serializes these argument values at enqueue time and runs the method on a
            // separately activated instance, so every input has to travel as an argument rather
            // than through the instance fields. The copy from StoreTransaction goes as the
            // notification transaction, and the stored original supplies OriginalTxnId.
            BackgroundJob.Enqueue(() => NotifyTransaction(requestParameter.FeeAmount, requestParameter.TipAmount, requestParameter.ReferenceNumber,
                merchant, terminal, txnType.TransactionTypeId,  requestParameter.PayerAccount, transactionNotification, (qrOrder != null ? qrOrder.MerchantReference: null), transaction, null));

            // The receiver in-app notification is built from the request and the response, with
            // the receiver merchant and terminal passed explicitly.
            BackgroundJob.Enqueue(() => NotificationToReceiver(requestParameter, responseParameter, txnType, terminal, merchant));
        }

        /// <summary>
        /// Notification to receiver
        /// </summary>
        /// <param name="requestParameter">Request</param>
        /// <param name="responseParameter">Response</param>
        /// <param name="txnType">Transaction type</param>
        /// <param name="terminal">Terminal</param>
        /// <param name="merchant">Merchant</param>
        public void NotificationToReceiver(T requestParameter, R responseParameter, TransactionTypes txnType, Terminal terminal, Merchant merchant)
        {
            try
            {
                // GetValueOrDefault passes 0 when the terminal has no wallet account, where
                // NotificationToSender requires one; a null wallet result takes the non-parent
                // branch. TransId is the response reference, the receiver transaction ID.
                var currentTerminalWallet = WalletAccountDBHelper.GetWalletAccountById(terminal.WalletAccountId.GetValueOrDefault());
                UserNotification usrNotifiy = new UserNotification();
                usrNotifiy.Date = DateTime.Now;
                usrNotifiy.TransId = Convert.ToInt64(responseParameter.ReferenceNumber);

                decimal amountInEGP = 0;
                if (requestParameter.AmountTrxn > 0)
                    amountInEGP = AmountConverter.ConvertFromPiaster(Convert.ToDecimal(requestParameter.AmountTrxn + requestParameter.TipAmount + requestParameter.FeeAmount), 2);
                // Cash wallet transfer, cash wallet deposit and cash request types get
                // request-style messages carrying only the amount. Cash requests use
                // Payment_Request; the other cash types use Refund_Request for refunds and
                // Request_Money otherwise.
                if (txnType.TransactionTypeId == (int)TransactionTypeLookup.CashWalletTransfer
                    || txnType.TransactionTypeId == (int)TransactionTypeLookup.CashWalletDeposite
                     || txnType.TransactionTypeId == (int)TransactionTypeLookup.CashRequest)
                {
                    var message = txnType.TransactionTypeId == (int)TransactionTypeLookup.CashRequest ? NotificationMessagesEnum.Payment_Request
                   : txnType.IsRefund ? NotificationMessagesEnum.Refund_Request : NotificationMessagesEnum.Request_Money;

                    usrNotifiy.Message = string.Format(GetNotificationMessage(message, CUBELang.en), FormatAmount(string.Format("{0:N2}", amountInEGP), PWMSCommunicatorConstants.Currency));
                    usrNotifiy.MessageAr = string.Format(GetNotificationMessage(message, CUBELang.ar), FormatAmount(string.Format("{0:N2}", amountInEGP), PWMSCommunicatorConstants.CurrencyAr));
                }
                else
                {
                    // Other types name the counterparty as {1}: the receiver for refunds and the
                    // sender for payments.
                    var message = txnType.IsRefund ? NotificationMessagesEnum.Refund_Received : NotificationMessagesEnum.Payment_Received;

                    usrNotifiy.Message = string.Format(GetNotificationMessage(message, CUBELang.en), FormatAmount(string.Format("{0:N2}", amountInEGP), PWMSCommunicatorConstants.Currency), txnType.IsRefund ? requestParameter.ReceiverName : requestParameter.SenderName);
                    usrNotifiy.MessageAr = string.Format(GetNotificationMessage(message, CUBELang.ar), FormatAmount(string.Format("{0:N2}", amountInEGP), PWMSCommunicatorConstants.CurrencyAr), txnType.IsRefund ? requestParameter.ReceiverName : requestParameter.SenderName);
                }

                var userProfileMerchant = UserProfileDBHelper.GetMerchantUserProfiles(merchant.MerchantRefId).FirstOrDefault(x => x.FBToken != null);

                var userProfileTerminal = UserProfileDBHelper.GetTerminalUserProfiles(terminal.NodeId).FirstOrDefault(x => x.FBToken != null);

                // Parent wallets address the merchant by MerchantId and MerchantName, and other
                // wallets address the terminal by TerminalId and Name. For cash types, all four
                // address fields hold CashTxnTerminalId. For refunds the direction flips: the
                // merchant or terminal becomes From, and the receiver's mobile number becomes To.
                if (currentTerminalWallet != null && currentTerminalWallet.IsParent)
                {
                    if(txnType.TransactionTypeId == (int)TransactionTypeLookup.CashWalletTransfer || 
                        txnType.TransactionTypeId == (int)TransactionTypeLookup.CashWalletDeposite ||
                        txnType.TransactionTypeId == (int)TransactionTypeLookup.CashRequest)
                    {
                        usrNotifiy.To = requestParameter.CashTxnTerminalId;
                        usrNotifiy.ToName = requestParameter.CashTxnTerminalId;
                        usrNotifiy.From = requestParameter.CashTxnTerminalId;
                        usrNotifiy.FromName = requestParameter.CashTxnTerminalId;
                    } else {
                        usrNotifiy.To = (txnType.IsRefund) ? requestParameter.ReceiverMobileNumber : Convert.ToString(merchant.MerchantId);
                        usrNotifiy.ToName = (txnType.IsRefund) ? requestParameter.ReceiverName : merchant.MerchantName;
                        usrNotifiy.From = (txnType.IsRefund) ? Convert.ToString(merchant.MerchantId) : requestParameter.SenderMobileNumber;
                        usrNotifiy.FromName = (txnType.IsRefund) ? merchant.MerchantName : requestParameter.SenderName;
                    }
                }
                else
                {
                    if(txnType.TransactionTypeId == (int)TransactionTypeLookup.CashWalletTransfer ||
                        txnType.TransactionTypeId == (int)TransactionTypeLookup.CashWalletDeposite ||
                        txnType.TransactionTypeId == (int)TransactionTypeLookup.CashRequest)
                    {
                        usrNotifiy.To = requestParameter.CashTxnTerminalId;
                        usrNotifiy.ToName = requestParameter.CashTxnTerminalId;
                        usrNotifiy.From = requestParameter.CashTxnTerminalId;
                        usrNotifiy.FromName = requestParameter.CashTxnTerminalId;
                    }
                    else {
                        usrNotifiy.To = (txnType.IsRefund) ? requestParameter.ReceiverMobileNumber : Convert.ToString(terminal.TerminalId);
                        usrNotifiy.ToName = (txnType.IsRefund) ? requestParameter.ReceiverName : terminal.Name;
                        usrNotifiy.From = (txnType.IsRefund) ? Convert.ToString(terminal.TerminalId) : requestParameter.SenderMobileNumber;
                        usrNotifiy.FromName = (txnType.IsRefund) ? terminal.Name : requestParameter.SenderName;
                    }
                }
                // The notification is saved even when no profile has a push token. Each push
                // reuses the saved ID and the response reference number.
                usrNotifiy.MerchantRefId = merchant.MerchantRefId;
                var userNotificationSaveId = UserNotificationDBHelper.SaveNotification(usrNotifiy);

                if (userProfileMerchant != null)
                {
                    Framework.Manager.PushNotificationManager.NotifyAsync(userProfileMerchant.FBToken, MapTransactionTypeToChannel(MessageTypeConstants.MT700), (userProfileMerchant.Lang != null && userProfileMerchant.Lang != CUBELang.en.ToString()) ? usrNotifiy.MessageAr : usrNotifiy.Message, userNotificationSaveId, (userProfileMerchant.Lang != null && userProfileMerchant.Lang != CUBELang.en.ToString()) ? CUBELang.ar : CUBELang.en, responseParameter.ReferenceNumber.ToString());
                }

                if (userProfileTerminal != null)
                {
                    Framework.Manager.PushNotificationManager.NotifyAsync(userProfileTerminal.FBToken, MapTransactionTypeToChannel(MessageTypeConstants.MT700), (userProfileTerminal.Lang != null && userProfileTerminal.Lang != CUBELang.en.ToString()) ? usrNotifiy.MessageAr : usrNotifiy.Message, userNotificationSaveId, (userProfileTerminal.Lang != null && userProfileTerminal.Lang != CUBELang.en.ToString()) ? CUBELang.ar : CUBELang.en, responseParameter.ReferenceNumber.ToString());
                }
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                throw ex;
            }
        }
        /// <summary>
        /// method that have functions need to be executed in codition that ressponce code = 0 to cease transaction from executing if these functions crashed
        /// </summary>
        /// <param name="transaction"></param>
        /// <param name="currMerchant"></param>
        /// <param name="feeAmount"></param>
        /// <param name="tipAmount"></param>
        public void ShadowBalanceSucess(Transaction transaction, Merchant currMerchant, int feeAmount, int tipAmount)
        {
            // Only transactions whose ResponseCode is 0 are processed; StoreTransaction sets it
            // from WalletErrorCode.Succcess. Any other code returns without touching balances.
            if (transaction.ResponseCode == 0)
            {
                ValidateShadowBalance ValidateShadowBalance = new ValidateShadowBalance();

                AMSService AMSService = new AMSService();
                // The MDR value is fetched once and used both inside the net settlement
                // calculation and as MDRValue, so the two agree.
                var MDRVal = AMSService.GetMDRValue(transaction.ID);

                // NetAmount comes from CalcNetSettlement with the type, amount, tip and fee, the
                // acquirer fee AMSService computes for this merchant, bank, type and currency, the
                // MDR value, and the bank ID (0 when none). A null Amount becomes 0 in TxnAmount
                // and in every Convert.ToDecimal.
                var validateShadowBalanceRequest = new ValidateShadowBalanceReq
                {

                    CurrentMerchant = currMerchant,
                    TxnAmount = transaction.Amount.GetValueOrDefault().ToString(),
                    FeeAmount = Convert.ToString(feeAmount),
                    TrxnId = transaction.ID,
                    TerminalId = Convert.ToString(transaction.TerminalId),
                    TxnTypeId = transaction.TxnTypeId,
                    TipAmount = Convert.ToString(tipAmount),
                    NetAmount = TransactionManager.CalcNetSettlement(
                        transaction.TxnTypeId,
                        Convert.ToDecimal(transaction.Amount),
                        Convert.ToDecimal(tipAmount),
                        Convert.ToDecimal(feeAmount),
                        AMSService.GetAcquirerFees(
                            Convert.ToDecimal(transaction.Amount),
                            currMerchant.MerchantRefId,
                            currMerchant.BankId,
                            transaction.TxnTypeId,
                            transaction.CurrencyId
                        ),
                        MDRVal,
                        currMerchant.BankId.GetValueOrDefault()
                    ),
                    MDRValue = MDRVal,
                    Transaction = transaction,
                    CurrencyId = Convert.ToInt32(SOLRANEXConstants.EGPCurrencyCode)

                };
                ValidateShadowBalance.ShadowBalanceSuccess(validateShadowBalanceRequest, false);  
            }
        }
       

        public void UpdateNotificationStatus(UserNotification userNotification)
        {
            try
            {
                // Marks a notification paid at most once: a null or already-paid notification is
                // left alone and is not saved again.
                if (userNotification != null && !userNotification.IsPaid)
                {
                    userNotification.IsPaid = true;
                    UserNotificationDBHelper.SaveNotification(userNotification);
                }
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Update payment order status
        /// </summary>
        /// <param name="requestParameter">Request</param>
        /// <param name="merchant">Merchant</param>
        /// <param name="terminal">Terminal</param>
        public void UpdatePaymentOrderStatus(T requestParameter, Merchant merchant, Terminal terminal)
        {
            try
            {
                // Without a positive PWMSTxnId there is nothing to confirm. The order is found by
                // PWMSTxnId, not by the request's OrderId.
                if (requestParameter.PWMSTxnId > 0)
                {
                    var paymentOrder = QROrderDBHelper.GetQROrderByPWMSTxnId(requestParameter.PWMSTxnId);
                    if (paymentOrder != null && !string.IsNullOrWhiteSpace(paymentOrder.OrderId))
                    {
                        long OrderId = 0;
                        // A numeric order id is sent as OrderId and anything else as POID: "12345"
                        // becomes OrderId 12345, while "PO-77" fails TryParse and goes out as
                        // POID.
                        var isNumericOrderId = long.TryParse(paymentOrder.OrderId, out OrderId);
                        OrderDetailsInqExternalRes orderDetailsInqExternalRes = null;
                        var orderDetailsInqExternalReq = new OrderDetailsInqExternalReq();
                        if (isNumericOrderId)
                        {
                            orderDetailsInqExternalReq.OrderId = OrderId;
                        }
                        else
                        {
                            orderDetailsInqExternalReq.POID = paymentOrder.OrderId;
                        }
                        var jsonString1 = JsonConvert.SerializeObject(orderDetailsInqExternalReq);
                        orderDetailsInqExternalRes = InvoiceCloudCommunicator.Instance.SendRequest<OrderDetailsInqExternalRes>(orderDetailsInqExternalReq, InvoiceCloudCommunicatorServices.GetOrderDetailsExternal, RequestLanguage, false);

                        // The order is confirmed only when the invoice service reports success.
                        // ConfirmPaymentOrderService runs with AllowAnonymous set, the request
                        // reference as PaymentRefNumber, and the current local time formatted as
                        // yyyyMMddHHmmss.
                        if (orderDetailsInqExternalRes != null && orderDetailsInqExternalRes.Success)
                        {
                            var confirmPaymentOrderReqPayLink = new ConfirmPaymentOrderReq()
                            {
                                PaymentRefNumber = requestParameter.ReferenceNumber,
                                OrderId = paymentOrder.OrderId,
                                BraroNiaTxnSource = Convert.ToString((int)TxnSource.BraroNia)
                            };
                            confirmPaymentOrderReqPayLink.TerminalId = terminal.TerminalId.ToString();
                            confirmPaymentOrderReqPayLink.MerchantId = merchant.MerchantId.ToString();
                            confirmPaymentOrderReqPayLink.DateTimeLocalTrxn = DateTime.Now.ToString("yyyyMMddHHmmss");
                            new ConfirmPaymentOrderService() { AllowAnonymous = true }.ExecuteOperation(confirmPaymentOrderReqPayLink);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                throw ex;
            }
        }

        protected string FormatAmount(string amount, string currencyCode)
        {
            // The currency label goes first: ("52.00", label) gives "label 52.00".
            return string.Format("{0} {1}", currencyCode, amount);
        }

        protected string GetNotificationMessage(NotificationMessagesEnum messageKey, CUBELang lang)
        {
            // Looks up the enum name of the key in the NotificationMessages resources for the
            // culture from GetCulture. A missing or blank entry yields an empty string, which
            // string.Format then turns into an empty message.
            var culture = GetCulture(lang);

            object message = Common.Constants.Resources.NotificationMessages.ResourceManager.GetObject(messageKey.ToString(), culture);

            if (message != null && !string.IsNullOrWhiteSpace(message.ToString()))
                return message.ToString();

            return string.Empty;
        }

        /// <summary>
        /// Store transaction
        /// </summary>
        /// <param name="amount">Amount</param>
        /// <param name="feeAmount">Fee amount</param>
        /// <param name="tipAmount">Tip amount</param>
        /// <param name="mobileNumber">Mobile number</param>
        /// <param name="reference">Reference number</param>
        /// <param name="senderName">Sender name</param>
        /// <param name="merchant">Merchant</param>
        /// <param name="terminal">Terminal</param>
        /// <param name="terminalMerchant">Terminal merchant</param>
        /// <param name="TxnTypeId">Transaction type id</param>
        /// <param name="communicationLogId">Communication log id</param>
        /// <param name="PWMSTxnId">PWMS transaction id</param>
        /// <returns>Return a tuple of transaction used in shadow balance processing and transaction used in notification operations</returns>
        private Tuple<Transaction, Transaction> StoreTransaction(int amount, int feeAmount, int tipAmount, string mobileNumber,
            string reference, string senderName, Merchant merchant, Terminal terminal, TerminalMerchant terminalMerchant,
            int TxnTypeId, long communicationLogId, int PWMSTxnId, string SenderSchemeName, string originalTahweelTransactionId, List<Transaction> originalTransactions, string payerAccount, string orderID = null, string AdditionalDataField = null)
        {
            Transaction transaction = new Transaction();
            // The date comes from GetDateTimeZone for the merchant's bank, whereas
            // StoreBussinessExceptionTransaction uses DateTime.Now. Currency is set to
            // EgyptianGineh and ResponseCode to WalletErrorCode.Succcess for every transaction
            // stored here.
            transaction.Date = GetDateTimeZone(bankId: merchant.BankId);

            transaction.Amount = amount;

            transaction.MerchantId = merchant.MerchantId;
            transaction.MerchantRefId = merchant.MerchantRefId;
            transaction.TerminalId = terminal.TerminalId;
            transaction.TerminalNodeId = terminal.NodeId;
            transaction.CurrencyId = (int)CurrencyList.EgyptianGineh;
            transaction.ResponseCode = (int)WalletErrorCode.Succcess;
            transaction.Mobile = mobileNumber;
            transaction.TxnTypeId = TxnTypeId;
            transaction.ExternalReceiptNo = reference;

            transaction.CardHolderName = senderName;
            transaction.TahweelSchemeName = SenderSchemeName;

            transaction.AggregatorId = merchant.AggregatorId;

            // The cached type for TxnTypeId decides how the original transactions are linked.
            var currentTransaction = CacheManager.Instance.TransactionTypesList
                .Where(x => x.TransactionTypeId == TxnTypeId).FirstOrDefault();
            //Original Transactions Check, if original transaction is payment, then isrefunded will set to true
            if (!string.IsNullOrWhiteSpace(originalTahweelTransactionId) && originalTransactions != null && originalTransactions.Any())
            {
                // For refund types, the originals are checked in list order and every match
                // overwrites OriginalTxnId, so the last match wins. A Refund links to a
                // WalletPaymentTrxn, a PartialRefund links to a PartialWalletPaymentTrxn, and a
                // BillPaymentPartialRefund links to any original.
                if (currentTransaction.IsRefund)
                {
                    foreach (var txn in originalTransactions)
                    {
                        
                        var txnType = CacheManager.Instance.TransactionTypesList.Where(x => x.TransactionTypeId == txn.TxnTypeId).FirstOrDefault().TransactionTypeId;
                        if ((txnType == (int)TransactionTypeLookup.WalletPaymentTrxn && currentTransaction.TransactionTypeId == (int)TransactionTypeLookup.Refund)
                            || (txnType == (int)TransactionTypeLookup.PartialWalletPaymentTrxn && currentTransaction.TransactionTypeId == (int)TransactionTypeLookup.PartialRefund)
                            || currentTransaction.TransactionTypeId == (int)TransactionTypeLookup.BillPaymentPartialRefund)
                        {
                            transaction.OriginalTxnId = txn.ID;
                        }
                        // Originals are marked refunded and saved right away for every refund type
                        // except BillPaymentPartialRefund and PartialRefund, which leave the flag
                        // as it is here.
                        if(TxnTypeId != (int)TransactionTypeLookup.BillPaymentPartialRefund && TxnTypeId != (int)TransactionTypeLookup.PartialRefund)
                        {
                            txn.IsRefunded = true;
                            TransactionDBHelper.SaveTransaction(txn);
                        }
                        

                    }
                }
                else if (currentTransaction.TransactionTypeId == (int)TransactionTypeLookup.CashRequest)
                {
                    // A cash request links to the first original transaction without checking its
                    // type.
                    transaction.OriginalTxnId = originalTransactions.First().ID;
                }
            }

            // A loaded QR order tags the transaction with its ID and merchant reference; this
            // includes the sender-side transaction Execute stores second.
            if (qrOrder != null)
            {
                transaction.OrderId = Convert.ToString(qrOrder.Id);
                transaction.URN = qrOrder.MerchantReference;
            }
            // MerchantBranchId is null when no terminal-merchant link was passed.
            transaction.MerchantBranchId = terminalMerchant?.MerchantBranchId;
            transaction.ID = TransactionDBHelper.SaveTransaction(transaction);
            // Fees and tips become separate TransactionFee rows written by background jobs, which
            // need the ID returned by SaveTransaction. A zero or negative value writes no row.
            if (feeAmount > 0)
            {
                BackgroundJob.Enqueue(() => InsertTransactionFee(feeAmount, transaction.ID, TransactionFeeType.FEES));
            }

            if (tipAmount > 0)
            {
                BackgroundJob.Enqueue(() => InsertTransactionFee(tipAmount, transaction.ID, TransactionFeeType.TIP));
            }

            string merchantReference = string.Empty;
            //If payment order, update it's status
            if (!string.IsNullOrEmpty(orderID) || PWMSTxnId > 0)
            {
                if (qrOrder != null)
                {
                    merchantReference = qrOrder.MerchantReference;
                    qrOrder.TransactionId = transaction.ID;
                    if (!string.IsNullOrWhiteSpace(AdditionalDataField))
                    {
                        qrOrder.AdditionalDataField = AdditionalDataField;
                    }
                    QROrderDBHelper.SaveQROrder(qrOrder);
                }
                else if(qrOrder == null && !string.IsNullOrWhiteSpace(AdditionalDataField))
                {
                    // Validity stays 0 unless IsValidityEnabled is set for the bank; in that case
                    // it is parsed from TransactionValidityMinutes, and text that does not parse
                    // leaves it 0.
                    long validity = 0;
                    if (SysConfigurationManager.GetConfParamBool(ConfParameterConstants.IsValidityEnabled, bankId) && validity == 0)
                    {
                        long.TryParse(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.TransactionValidityMinutes, bankId), out validity);
                    }

                    // TrimStart removes every leading '#', so "##A1" is stored as "A1". The new
                    // order is kept in qrOrder, so later steps in Execute, such as the status
                    // check, see it.
                    qrOrder = new QROrder()
                    {
                        TransactionId = transaction.ID,
                        AdditionalDataField = AdditionalDataField.TrimStart('#'),
                        PWMSTxnId = PWMSTxnId,
                        Validity = validity,
                        MerchantRefId = transaction.MerchantRefId,
                        TerminalNodeId = transaction.TerminalNodeId,
                        OrderSource = (int)OrderSource.Interface
                    };
                    qrOrder.Id = QROrderDBHelper.SaveQROrder(qrOrder);
                }
            }

            var newTransaction = new Transaction();
            // The second tuple item is what Shallowcopy returns. Execute hands it to
            // NotifyTransaction, which sets Reported on it and saves it, while the first item
            // stays with Execute for balance and refund work.
            newTransaction = (Transaction)transaction.Shallowcopy();

            return new Tuple<Transaction, Transaction>(transaction, newTransaction);
        }

        public void InsertTransactionFee(int amount, long id, TransactionFeeType feeType)
        {
            try
            {
                // Background job writing one fee row. The int amount is stored as a decimal
                // unchanged, and the row is dated when the job runs, not when the transaction was
                // stored.
                var transactionFee = new TransactionFee()
                {
                    Amount = (decimal)amount,
                    Date = DateTime.Now,
                    FeeType = (int)feeType,
                    TransactionId = id,
                };
                TransactionFeeDBHelper.SaveTransactionFee(transactionFee);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                throw ex;
            }
        }

        public void NotifyTransaction(int feeAmount, int tipAmount, string reference, Merchant merchant, Terminal terminal, int TxnTypeId, 
            string payerAccount, Transaction notificationTxn, string merchantReference, Transaction transaction, PerformContext context)
        {
            // Both results start as Success, so a channel with no URL contributes Success to the
            // combined value computed after the sends.
            int notifyRes = (int)NotifyResult.Success, aggNotifyRes = (int)NotifyResult.Success;


            // The merchant channel is fetched again when the job runs. With neither a direct nor
            // an aggregator URL, nothing is sent, Reported is not updated, and only the bank
            // notification at the end runs.
            var fetchMerchantChannelRes = new FetchMerchantChannel().ExecuteOperation(new FetchMerchantChannelReq() { Merchant = merchant });
            if (!string.IsNullOrWhiteSpace(fetchMerchantChannelRes.NotifyURL) ||
                  !string.IsNullOrWhiteSpace(fetchMerchantChannelRes.AggNotifyURL))
            {
                try
                {
                    if (!string.IsNullOrWhiteSpace(fetchMerchantChannelRes.NotifyURL))
                    {
                        // The result is preset to Failed before the send. The secret key is
                        // RC4-decrypted from the channel when one is present; otherwise
                        // MwServerConstants.TerminalSecretKey is used.
                        notifyRes = (int)NotifyResult.Failed;

                        //Decrypt terminal secret key using RC4
                        var secretKey = string.Empty;
                        if (!string.IsNullOrWhiteSpace(fetchMerchantChannelRes.NotifySecretKey))
                            secretKey = RC4DataEncryption.DecryptData(fetchMerchantChannelRes.NotifySecretKey);
                        else
                            secretKey = MwServerConstants.TerminalSecretKey;

                        // MerchantId and TerminalId are floored before formatting, so 1234.5
                        // becomes "1234". Amount, date, currency and payer name come from the
                        // notification transaction, while OriginalTxnId comes from the other
                        // transaction and is empty when unset.
                        NotifyPaymentReq notifyReq = new NotifyPaymentReq()
                        {
                            MerchantId = Math.Floor(merchant.MerchantId).ToString(),
                            TerminalId = Math.Floor(terminal.TerminalId).ToString(),
                            DateTimeLocalTrxn = DateTime.Now.ToString("yyyyMMddHHmmss"),
                            AuthorizationDateTime = notificationTxn.Date.GetValueOrDefault().ToString("yyyyMMddHHmmss"),
                            TxnType = (TransactionTypeLookup)TxnTypeId,
                            Message = "Approved",
                            PaidThrough = TransactionChannel.BRARONIA.ToString(),
                            SystemReference = notificationTxn.ID.ToString(),
                            NetworkReference = reference.ToString(),
                            MerchantReference = merchantReference,
                            Amount = notificationTxn.Amount.ToString(),
                            Tip = tipAmount.ToString(),
                            AdditionalFees = feeAmount.ToString(),
                            Currency = notificationTxn.CurrencyId.ToString(),
                            PayerAccount = payerAccount,
                            PayerName = notificationTxn.CardHolderName,
                            ActionCode = MiGSConstants.SuccessActionCode,
                            SID = terminal.SID,
                            Token = terminal.Token,
                            Status = "Success",
                            OriginalTxnId = transaction.OriginalTxnId != null ? transaction.OriginalTxnId.Value.ToString() : string.Empty,
                        };

                        notifyRes = SendNotificationToMerchant.Notifiy(notifyReq, fetchMerchantChannelRes.NotifyURL, secretKey, merchant.MerchantRefId, terminal.NodeId);
                    }

                    if (!string.IsNullOrWhiteSpace(fetchMerchantChannelRes.AggNotifyURL))
                    {
                        aggNotifyRes = (int)NotifyResult.Failed;

                        // The aggregator send reuses the fetched channel object: its NotifyURL and
                        // NotifySecretKey are overwritten with the aggregator values, so the same
                        // key handling and request shape apply to the aggregator URL.
                        fetchMerchantChannelRes.NotifyURL = fetchMerchantChannelRes.AggNotifyURL;
                        fetchMerchantChannelRes.NotifySecretKey = fetchMerchantChannelRes.AggNotifySecretKey;

                        //Decrypt terminal secret key using RC4
                        var secretKey = string.Empty;
                        if (!string.IsNullOrWhiteSpace(fetchMerchantChannelRes.NotifySecretKey))
                            secretKey = RC4DataEncryption.DecryptData(fetchMerchantChannelRes.NotifySecretKey);
                        else
                            secretKey = MwServerConstants.TerminalSecretKey;

                        NotifyPaymentReq notifyReq = new NotifyPaymentReq()
                        {
                            MerchantId = Math.Floor(merchant.MerchantId).ToString(),
                            TerminalId = Math.Floor(terminal.TerminalId).ToString(),
                            DateTimeLocalTrxn = DateTime.Now.ToString("yyyyMMddHHmmss"),
                            AuthorizationDateTime = notificationTxn.Date.GetValueOrDefault().ToString("yyyyMMddHHmmss"),
                            TxnType = (TransactionTypeLookup)TxnTypeId,
                            Message = "Approved",
                            PaidThrough = TransactionChannel.BRARONIA.ToString(),
                            SystemReference = notificationTxn.ID.ToString(),
                            NetworkReference = reference.ToString(),
                            MerchantReference = merchantReference,
                            Amount = notificationTxn.Amount.ToString(),
                            Tip = tipAmount.ToString(),
                            AdditionalFees = feeAmount.ToString(),
                            Currency = notificationTxn.CurrencyId.ToString(),
                            PayerAccount = payerAccount,
                            PayerName = notificationTxn.CardHolderName,
                            ActionCode = MiGSConstants.SuccessActionCode,
                            SID = terminal.SID,
                            Token = terminal.Token,
                            Status = "Success",
                            OriginalTxnId = transaction.OriginalTxnId != null ? transaction.OriginalTxnId.Value.ToString() : string.Empty,
                        };

                        aggNotifyRes = SendNotificationToMerchant.Notifiy(notifyReq, fetchMerchantChannelRes.NotifyURL, secretKey, merchant.MerchantRefId, terminal.NodeId);
                    }

                    // Reported takes the larger of the two NotifyResult codes and is saved on the
                    // notification transaction. This line is reached only when every attempted
                    // send returned without throwing.
                    notificationTxn.Reported = (notifyRes >= aggNotifyRes ? notifyRes : aggNotifyRes);
                    TransactionDBHelper.SaveTransaction(notificationTxn);
                }
                catch (Exception ex)
                {
                    // Hangfire supplies the PerformContext when the job runs, replacing the null
                    // passed at enqueue. When its RetryCount job parameter is 10, the
                    // transaction's reported state becomes Abandoned. The exception is rethrown so
                    // the job counts as failed.
                    if (context.GetJobParameter<int>("RetryCount") == 10)
                    {
                        TransactionDBHelper.UpdateTransactionReportedState(transaction.ID, (int)NotifyResult.Abandoned);
                    }

                    LogManager.LogException(ex);
                    throw ex;
                }
            }

            // The bank notification is sent on every run that gets past the merchant sends,
            // including runs with no URL configured, using the transaction's amount and external
            // receipt number.
            SendTransactionBankNotification(merchant, terminal, transaction?.Amount.GetValueOrDefault().ToString(), transaction?.ExternalReceiptNo, BankNotificationManagementConstants.Sale);
        }

        /// <summary>
        /// Store transaction 
        /// </summary>
        /// <param name="amount">Amount</param>
        /// <param name="merchant">Merchant</param>
        /// <param name="terminal">Terminal</param>
        /// <param name="TxnTypeId">Transaction type</param>
        /// <param name="exception">Exception</param>
        /// <returns>Transaction communication log id</returns>
        private long StoreBussinessExceptionTransaction(int amount, Merchant merchant, Terminal terminal, int TxnTypeId, string exception)
        {
            //Start transaction for feeAmount as a business exception
            Transaction transaction = new Transaction();
            // The record carries no fee, tip, mobile number or original link. ExtraInformation
            // gets the exception argument, which Execute fills with the request's ReferenceNumber.
            transaction.Date = DateTime.Now;
            transaction.Amount = amount;
            transaction.MerchantId = merchant.MerchantId;
            transaction.MerchantRefId = merchant.MerchantRefId;
            transaction.TerminalId = terminal.TerminalId;
            transaction.TerminalNodeId = terminal.NodeId;
            transaction.CurrencyId = (int)CurrencyList.EgyptianGineh;

            transaction.TxnTypeId = TxnTypeId;
            transaction.AggregatorId = merchant.AggregatorId;

            transaction.ResponseCode = Convert.ToInt32(WalletErrorCode.BusinessException);
            transaction.ExtraInformation = exception;

            // The branch comes from the first terminal-merchant link for the node, without
            // matching the merchant, unlike the lookup in ValidateTerminalWithMerchant.
            var merchantTerminalCheck = TerminalMerchantDBHelper.GetTerminalMerchantByNodeId(terminal.NodeId).FirstOrDefault();
            if (merchantTerminalCheck != null)
            {
                transaction.MerchantBranchId = merchantTerminalCheck.MerchantBranchId;
            }

            // Returns the new transaction ID; Execute does not use the return value.
            return transaction.ID = TransactionDBHelper.SaveTransaction(transaction);
        }

        /// <summary>
        /// Validate request required fields and throw exception if required fields not fullfilled
        /// </summary>
        /// <param name="transaction">Request</param>
        /// <returns>Return true when valid request</returns>
        private bool ValidateRequiredFields(T transaction)
        {
            try
            {
                // Each missing field appends a comma and its name, and the leading comma is
                // trimmed at the end. For example, a zero CardAcceptorIDcode and a blank
                // ServiceCode build ",X,Y", which becomes "X,Y", where X and Y are those constant
                // names.
                var missingRequiredFields = string.Empty;
                if (transaction.CardAcceptorIDcode <= 0)
                {
                    missingRequiredFields += "," + MwServerConstants.CardAcceptorIDcode;
                }
                if (transaction.CardAcceptorTerminalID <= 0)
                {
                    missingRequiredFields += "," + MwServerConstants.CardAcceptorTerminalID;
                }
                if (string.IsNullOrWhiteSpace(transaction.DateTimeLocalTrxn))
                {
                    missingRequiredFields += "," + MwServerConstants.DateTimeLocalTrxn;
                }
                if (string.IsNullOrWhiteSpace(transaction.ServiceCode))
                {
                    missingRequiredFields += "," + MwServerConstants.ServiceCode;
                }
                else if (transaction.ServiceCode == "03" || transaction.ServiceCode == "05")
                {
                    // Codes 03 and 05 also need positive sender IDs, and missing ones are reported
                    // under the CardAcceptor field names. Code 09 gets no sender check here,
                    // although ValidateTerminalWithMerchant loads its sender.
                    if (transaction.SenderIDcode <= 0)
                    {
                        missingRequiredFields += "," + MwServerConstants.CardAcceptorIDcode;
                    }
                    if (transaction.SenderTerminalID <= 0)
                    {
                        missingRequiredFields += "," + MwServerConstants.CardAcceptorTerminalID;
                    }
                }
                // The same SecureHashEnabled parameter is read here with GetConfParamBool, while
                // BeforeExecute reads it with bool.Parse.
                if (SysConfigurationManager.GetConfParamBool(ConfParameterConstants.SecureHashEnabled) && string.IsNullOrWhiteSpace(transaction.SecureHash))
                {
                    missingRequiredFields += "," + MwServerConstants.SecureHash;
                }

                if (!string.IsNullOrWhiteSpace(missingRequiredFields))
                {
                    missingRequiredFields = missingRequiredFields.Trim(new char[] { ',' });
                    // The exception is caught just below; it carries the message into validationEx
                    // and the log, and the method returns false.
                    throw new SOLRANEXSystemException(String.Format(MwServerConstants.RequestFieldsRequiredError, missingRequiredFields));
                }
                return true;
            }
            catch (Exception ex)
            {
                validationEx = ex;
                LogManager.LogException(ex);
            }
            return false;
        }

        /// <summary>
        /// Validate request secure hash
        /// </summary>
        /// <param name="transaction">Request</param>
        /// <returns>Return true when valid secure hash</returns>
        private bool ValidateRequestSecureHash(T transaction)
        {
            try
            {
                // The hash covers four fields only: amount, terminal ID, merchant ID and local
                // date-time. The IDs are formatted with "0", which leaves no decimals, so 1001.0
                // gives "1001".
                Dictionary<string, string> internalList = new Dictionary<string, string>();

                internalList.Add(MwServerConstants.AmountTrxn, transaction.AmountTrxn.ToString());
                internalList.Add(MwServerConstants.CardAcceptorTerminalID, transaction.CardAcceptorTerminalID.ToString("0"));
                internalList.Add(MwServerConstants.CardAcceptorIDcode, transaction.CardAcceptorIDcode.ToString("0"));
                internalList.Add(MwServerConstants.DateTimeLocalTrxn, transaction.DateTimeLocalTrxn);

                var dataToBeEncrypted = ComposeData(internalList);

                string secureHash = string.Empty;

                try
                {
                    // A failure inside hash generation is logged and replaced with
                    // SecureHashError, which the outer catch stores in validationEx.
                    secureHash = SecureHash.GenerateSecureHash(dataToBeEncrypted, MwServerConstants.PWMSSecretKey);
                }
                catch (Exception ex)
                {
                    LogManager.LogException(ex);
                    throw new SOLRANEXSystemException(MwServerConstants.SecureHashError);

                }
                // The comparison is ordinal and case-sensitive, so the client must send the hash
                // in exactly the form GenerateSecureHash returns.
                if (transaction.SecureHash != secureHash)
                {
                    throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Unlike ValidateRequiredFields, failures here are added to ListExceptionDetails
                // instead of going to LogManager.
                validationEx = ex;
                ListExceptionDetails.Add(new ExceptionDetails(ex));
            }
            return false;
        }

        /// <summary>
        /// Compose data
        /// </summary>
        /// <param name="requestParameters">Request parameters</param>
        /// <returns>Return contacted string of whole data within the request</returns>
        private string ComposeData(Dictionary<string, string> requestParameters)
        {
            // A null dictionary gives an empty string.
            if (requestParameters == null)
            {
                return string.Empty;
            }
            string terminalData = string.Empty;
            // Pairs are sorted by key with the default string comparer, null or blank values are
            // skipped, and the rest are joined as key=value&, with the final & trimmed. For
            // example, {b:"2", a:"1", c:""} gives "a=1&b=2".
            requestParameters = requestParameters.OrderBy(pair => pair.Key).ToDictionary(pair => pair.Key, pair => pair.Value);
            foreach (KeyValuePair<string, string> pair in requestParameters)
            {
                if (pair.Value != null && !string.IsNullOrWhiteSpace(pair.Value))
                {
                    terminalData += String.Format("{0}={1}&", pair.Key, pair.Value);
                }
            }

            //Remove last & sign
            return terminalData.Trim(new char[] { '&' });
        }

        /// <summary>
        /// Validate request credentials and data as well
        /// </summary>
        /// <param name="transaction">Request</param>
        /// <param name="bankId">Bank id</param>
        /// <returns>Return true when valid</returns>
        private bool ValidateTerminalWithMerchant(T transaction, out long? bankId)
        {
            // bankId is set to null first, so any failure before the receiver checks finish leaves
            // it null for the caller.
            bankId = null;
            try
            {
                decimal terminalId = transaction.CardAcceptorTerminalID;
                decimal merchantID = transaction.CardAcceptorIDcode;

                // Lookups run in a fixed order, and the first failure throws a business exception
                // that ends up in validationEx: merchant, its channel, terminal, the
                // terminal-merchant link, then the bank and wallet checks.
                merchant = MerchantDBHelper.GetMerchantByMerchantId(merchantID);
                if (merchant == null)
                {
                    throw new SOLRANEXBusinessException(MwServerConstants.MerchantNotExistsError);
                }

                var fetchMerchantChannel = new FetchMerchantChannel();
                merchantChannel = fetchMerchantChannel.ExecuteOperation(new FetchMerchantChannelReq() { Merchant = merchant });

                terminal = TerminalDBHelper.GetTerminalByTerminalId(terminalId);
                if (terminal == null)
                {
                    throw new SOLRANEXBusinessException(MwServerConstants.TerminalNotExistsError);
                }

                merchantTerminal = TerminalMerchantDBHelper.GetTerminalMerchantByNodeId(terminal.NodeId, merchant.MerchantRefId);
                if (merchantTerminal == null)
                {
                    throw new SOLRANEXBusinessException(MwServerConstants.TerminalNotMerchant);
                }

                // If the terminal is linked to a different merchant reference than the one
                // requested, the merchant field is replaced by the linked merchant. The channel
                // fetched above still belongs to the requested merchant, and it is that channel
                // the wallet check reads.
                if (merchant.MerchantRefId != merchantTerminal.MerchantRefId)
                {
                    merchant = MerchantDBHelper.GetMerchant(merchantTerminal.MerchantRefId);
                    if (merchant == null)
                    {
                        throw new SOLRANEXBusinessException(MwServerConstants.MerchantNotExistsError);
                    }
                }
                if (merchant.BankId == null)
                {
                    throw new SOLRANEXBusinessException(MwServerConstants.InvalidMerchantBank);
                }

                if (merchantChannel.WalletAccountId == null)
                {
                    throw new SOLRANEXBusinessException(MwServerConstants.MerchantNotWallet);
                }

                // bankId is set only after every receiver-side check passed; a later sender-side
                // failure still returns false with bankId already set.
                bankId = merchant.BankId.Value;

                // Codes 03, 05 and 09 repeat the same chain for the sender, filling
                // senderMerchant, senderTerminal and senderMerchantTerminal. The sender channel is
                // used only for its wallet check and is not kept.
                if (transaction.ServiceCode == "03" ||
                    transaction.ServiceCode == "05" ||
                    transaction.ServiceCode == "09")
                {
                    senderMerchant = MerchantDBHelper.GetMerchantByMerchantId(transaction.SenderIDcode);
                    if (senderMerchant == null)
                    {
                        throw new SOLRANEXBusinessException(MwServerConstants.MerchantNotExistsError);
                    }

                    var fetchSenderMerchantChannel = new FetchMerchantChannel();
                    var senderMerchantChannel = fetchSenderMerchantChannel.ExecuteOperation(new FetchMerchantChannelReq() { Merchant = senderMerchant });

                    senderTerminal = TerminalDBHelper.GetTerminalByTerminalId(transaction.SenderTerminalID);
                    if (senderTerminal == null)
                    {
                        throw new SOLRANEXBusinessException(MwServerConstants.TerminalNotExistsError);
                    }

                    senderMerchantTerminal = TerminalMerchantDBHelper.GetTerminalMerchantByNodeId(senderTerminal.NodeId, senderMerchant.MerchantRefId);
                    if (senderMerchantTerminal == null)
                    {
                        throw new SOLRANEXBusinessException(MwServerConstants.TerminalNotMerchant);
                    }

                    if (senderMerchant.MerchantRefId != senderMerchantTerminal.MerchantRefId)
                    {
                        senderMerchant = MerchantDBHelper.GetMerchant(senderMerchantTerminal.MerchantRefId);
                        if (senderMerchant == null)
                        {
                            throw new SOLRANEXBusinessException(MwServerConstants.MerchantNotExistsError);
                        }
                    }

                    if (senderMerchant.BankId == null)
                    {
                        throw new SOLRANEXBusinessException(MwServerConstants.InvalidMerchantBank);
                    }

                    if (senderMerchantChannel.WalletAccountId == null)
                    {
                        throw new SOLRANEXBusinessException(MwServerConstants.MerchantNotWallet);
                    }

                }
                return true;
            }
            catch (Exception ex)
            {
                validationEx = ex;
                ListExceptionDetails.Add(new ExceptionDetails(ex));
            }
            return false;
        }

        /// <summary>
        /// Map transaction type to channel
        /// </summary>
        /// <param name="typeId">Type id</param>
        /// <returns>Return mapped channel</returns>
        private int MapTransactionTypeToChannel(int typeId)
        {
            // Returns 0 for a non-positive or unmapped type. Every caller in this class passes
            // MT700, which yields 2.
            int type = 0;
            if (typeId > 0)
            {
                if (typeId == MessageTypeConstants.MT200)
                    type = 1; // sms
                else if (typeId == MessageTypeConstants.MT700)
                    type = 2; // pushnotification
                else if (typeId == MessageTypeConstants.MT600)
                    type = 3; // email
                else if (typeId == MessageTypeConstants.MT220)
                    type = 6; // sms by sendtosms 
            }
            return type;
        }
    }

    /// <summary>
    /// Non-generic form bound to WalletTrxnReq and WalletTrxnRes. It shares the static txnLock of
    /// ExecuteWallet&lt;WalletTrxnReq, WalletTrxnRes&gt;, since static fields belong to each closed
    /// generic type.
    /// </summary>
    public class ExecuteWallet : ExecuteWallet<WalletTrxnReq, WalletTrxnRes>
    {
    }
}
