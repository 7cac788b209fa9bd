/*
 * Refunds a completed P2M mVisa payment. It checks the original transaction and the merchant,
 * channel, bank and terminal setup, sends an ISO 0200 refund message and records the outcome.
 * ValidateRequest loads the merchant, terminal, channel, account and currency precision into
 * instance fields. Execute and the helpers read those fields, so ValidateRequest must run first on
 * the same instance. Execute reserves shadow balance before sending and releases it on failure or
 * decline; on approval it stores a new refund transaction, marks the original refunded, settles
 * shadow balance and pushes user notifications. Merchant and aggregator callbacks run later as a
 * Hangfire job through Notify.
 */
using Common.Constants;
using Common.Constants.Resources;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.BalanceManagement;
using Common.Message.CubeMessages;
using Common.Message.EBCMessages;
using Common.Message.Framework.core;
using Common.Message.IntegrationMessages;
using Common.Message.mVisaMessages;
using SOLRANEX.Adapters;
using SOLRANEX.DBHelper;
using SOLRANEX.ISOEngine;
using SOLRANEX.Security;
using SOLRANEX.Utilities;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using Hangfire;
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.Linq;

namespace SOLRANEX.mVisaManagement
{
    /// <summary>
    /// Per-request state is kept in instance fields, and each call of ValidateRequest, Execute and
    /// the helpers overwrites it.
    /// </summary>
    public class P2MRefundService<T, R> : Framework.Core.TransformOperationBase<T, R>
        where T : P2MRefundmVisaReq, new()
        where R : P2MRefundmVisaRes, new()
    {
        /// <summary>
        /// ID of the communication log row created before sending. The later log calls and
        /// StoreTransaction pass this ID to add the response, the stored transaction and the final
        /// request and response to that same row.
        /// </summary>
        protected long currCommunicationLog;
        /// <summary>
        /// Shared by all instances and seeded once from the current millisecond. Each refund draws
        /// one number from it and uses it for both the system trace number and the end of the
        /// retrieval reference.
        /// </summary>
        private static Random rand = new Random(DateTime.Now.Millisecond);

        /// <summary>
        /// Set by ValidateRequest from the original transaction's MerchantRefId and read throughout
        /// Execute and the shadow balance helpers.
        /// </summary>
        private Merchant merchant { get; set; }
        private Terminal terminal { get; set; }
        private mVisaAccount mVisaAccount { get; set; }

        /// <summary>
        /// Number of minor-unit digits for the original transaction's currency, set in
        /// ValidateRequest. Every conversion of the request amount uses it, and so does the number
        /// format of the notification.
        /// </summary>
        private int decimalFraction;
        /// <summary>
        /// Holds the flag returned by the limit check, is passed back into ShadowBalanceFail, and
        /// is refreshed by each shadow balance call.
        /// </summary>
        private bool isShadowUpdated;
        private FetchMerchantChannelRes merchantChannel;
        /// <summary>
        /// Set by StoreTransaction to the newly stored refund row. ShadowBalanceSuccess reads its
        /// CurrencyId, so StoreTransaction must run before it.
        /// </summary>
        private Transaction currenTransaction;

        /// <summary>
        /// Throws a system exception for a missing transaction or unsuitable setup, and a business
        /// exception for an already refunded transaction or an amount above the original. On
        /// success it leaves merchant, merchantChannel, terminal, mVisaAccount and decimalFraction
        /// filled for Execute.
        /// </summary>
        protected override void ValidateRequest(T requestParameter)
        {
            //1. Validate request parameter
            if (requestParameter.Transaction == null)
            {
                throw new SOLRANEXSystemException(BusinessExceptionConstants.InvalidRequest);
            }
            // StoreTransaction sets IsRefunded after an approved refund, so this check blocks a
            // second refund of the same transaction.
            if (requestParameter.Transaction.IsRefunded == true)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.TransactionAlreadyRefunded);
            }

            decimalFraction = CurrencyManagement.GetDecimalFraction(requestParameter.Transaction.CurrencyId);

            // The refund may equal the original amount but not exceed it, so partial refunds pass.
            // The request amount is converted with the currency's decimal fraction before it is
            // compared with the stored Amount.
            if (requestParameter.Transaction.Amount < AmountConverter.ConvertToPiaster(requestParameter.Amount, decimalFraction))
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidTransactionRefundAmount);
            }

            // A null MerchantRefId is looked up as 0, and a null result fails below.
            merchant = MerchantDBHelper.GetMerchant(requestParameter.Transaction.MerchantRefId ?? 0, false);

            if (merchant == null)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }

            FetchMerchantChannel fetchMerchantChannel = new FetchMerchantChannel();
            // The channel result supplies the mVisa account ID used below. It also supplies the
            // notify URLs and secret keys that are later handed to Notify.
            merchantChannel = fetchMerchantChannel.ExecuteOperation(new FetchMerchantChannelReq { Merchant = merchant });

            if (merchantChannel.mVisaAccountId == null || merchantChannel.IsmVisa == false)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }

            var bankConfiguration = CacheManager.Instance.GetBankConfiguration(merchant.BankId.GetValueOrDefault());

            // The merchant's bank must have both the digital QR flag and its mVisa flag enabled. A
            // missing bank configuration fails the same way.
            if (bankConfiguration == null ||
                bankConfiguration.DigQR_IsmVisa == false ||
                bankConfiguration.IsDigQR == false
                )
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }

            //Validate terminal
            terminal = TerminalDBHelper.GetTerminal(requestParameter.Transaction.TerminalNodeId ?? 0);

            // The terminal needs its own mVisa account, with mVisa enabled and not suspended.
            // Later, its account decides who the notification appears to come from.
            if (terminal == null || terminal.mVisaAccountId == null || terminal.IsMVisa == false || terminal.SuspendmVisa == true)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }

            //Get mVisa Account
            mVisaAccount = mVisaAccountDBHelper.GetmVisaAccount(merchantChannel.mVisaAccountId.Value);
            if (mVisaAccount == null)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }
        }

        /// <summary>
        /// Order matters. Build the ISO message from the original payment's stored mVisa data, log
        /// it, reserve shadow balance, then send. Declines and exceptions release the reservation
        /// and throw. Only the approval path stores the refund as approved, settles balance,
        /// notifies users and enqueues the merchant callback job.
        /// </summary>
        protected override void Execute(T requestParameter, R responseParameter)
        {
            var transaction = requestParameter.Transaction;
            MVISAMessagesAdapter mVisaMessagesAdapter = new MVISAMessagesAdapter();

            // In production the local time comes from GetDateTimeZone for the merchant's bank;
            // other environments use the server clock. This time feeds the retrieval reference and
            // the local date-time field.
            DateTime localDatetime = SOLRANEX_App_GlobalResources.EnvironmentName != EnvironmentName.Production.ToString() ? DateTime.Now : GetDateTimeZone(null, merchant.BankId);

            RC4DataEncryption.DecryptData(mVisaAccount.AccountId);

            #region Execute Transaction Request mVisa
            ExecuteTransactionReq executeTransactionReq = new ExecuteTransactionReq();
            executeTransactionReq.MessageTypeID = MessageTypeConstants.MT0200; //200 Transaction Request
            executeTransactionReq.ProcessingCode = ProcessingCodeConstants.PC280000;
            // The request amount is converted to minor units and formatted with no decimal places.
            executeTransactionReq.AmountTrxn = AmountConverter.ConvertToPiaster(requestParameter.Amount, decimalFraction).ToString("0");
            executeTransactionReq.CurrencyCodeTrxn = transaction.CurrencyId.ToString();
            executeTransactionReq.CardAcceptorNameLocation = transaction.MerchantName;
            // A null MerchantId is sent as "0".
            executeTransactionReq.CardAcceptorIDcode = (transaction.MerchantId ?? default(decimal)).ToString("0");

            int randomNumber = rand.Next(0, 999999);
            // Zero-padded to six digits, so 42 becomes "000042".
            executeTransactionReq.SystemTraceNr = string.Format("{0:000000}", randomNumber);
            // Twelve characters: the last digit of the year, the three-digit day of the year, the
            // two-digit hour, then the same six-digit number used as the trace number. For
            // example, a year ending in 4, day 36, hour 14 and random 42 give "403614000042".
            executeTransactionReq.RetrievalRefNr = string.Format("{0}{1:D3}{2:HH}{3:000000}", localDatetime.Year % 10, localDatetime.DayOfYear, localDatetime, randomNumber);
            // The refund reuses the field values captured for the original payment. If that record
            // or its consumer PAN is missing, the refund stops before anything is logged or
            // reserved.
            var mVisaTransaction = mVisaTransactionDBHelper.GetmVisaTransactionByTransactionId(transaction.ID);
            if (mVisaTransaction != null)
            {
                executeTransactionReq.B62 = mVisaTransaction.B62;
                executeTransactionReq.MerchantType = mVisaTransaction.MerchantType;
                executeTransactionReq.POSCondCode = mVisaTransaction.POSCondCode;
                executeTransactionReq.POSEntryMode = mVisaTransaction.POSEntryMode;
                executeTransactionReq.field63 = mVisaTransaction.versions;
                // First throws if the cached bank configuration list has no entry for the
                // merchant's BankId.
                executeTransactionReq.FunctionCode = CacheManager.Instance.BankConfigurationlist.First(s => s.BankId == merchant.BankId).mVisaAcquirerCode;
                executeTransactionReq.CardAcceptorTerminalID = mVisaTransaction.mVisaTerminalName;
                if (!String.IsNullOrWhiteSpace(mVisaTransaction.ConsumerPAN))
                {
                    // The stored PAN is encrypted. Its decrypted form goes into the ISO message,
                    // and Notify later masks it for the callback.
                    executeTransactionReq.PAN = RC5DataEncryption.DecryptData(mVisaTransaction.ConsumerPAN);
                }
                else
                {
                    throw new SOLRANEXBusinessException("System couldn't find consumer PAN");
                }
            }
            else
            {
                throw new SOLRANEXBusinessException("System couldn't find P2M mVisa transaction data");
            }
            executeTransactionReq.DateTimeLocalTrxn = localDatetime.ToString("MMddHHmmss");

            // From 17:00 local time the date-time field moves one day ahead and keeps the time, so
            // 18:30 on day N is sent as 18:30 on day N+1. A time of 16:59 is sent unchanged.
            if (localDatetime.Hour >= 17)
            {
                executeTransactionReq.DateTimeLocalTrxn = localDatetime.AddDays(1).ToString("MMddHHmmss");
            }

            IsoMessageReq isoMessageReqmVisa = (IsoMessageReq)mVisaMessagesAdapter.ConvertToExternalRequest(executeTransactionReq, Common.Constants.MessageFormat.Xml);

            string tlog = RC5DataEncryption.EncryptData(isoMessageReqmVisa.ToString());

            //I need this log to store transaction id
            currCommunicationLog = LogManager.LogCommunicationMessage(null, null, tlog, null, 0,
                terminal.NodeId,
                merchant.MerchantRefId, null, null, 0, null, 0, null, null, null, null, null, null);

            ExecuteTransactionRes txResponse = null;

            // Reserves shadow balance before the message goes out. If the limit check fails it
            // throws here, so nothing is sent and no release runs.
            CheckBalanceLimit(requestParameter);

            try
            {
                IsoMessage response = MVisaManager.SendMessageOnRefund(isoMessageReqmVisa, executeTransactionReq.RetrievalRefNr);

                tlog = RC5DataEncryption.EncryptData(response.ToString());

                LogManager.LogCommunicationMessageAsync(null, null, null, tlog, 0,
                    null,
                    null, null, null, 0, null, currCommunicationLog, null);

                // txResponse only becomes non-null here. The catch below therefore stores a
                // transaction only when the failure happened while the response was being read
                // into it.
                txResponse = new ExecuteTransactionRes();

                mVisaMessagesAdapter.ConvertFromExternalResponse(response, txResponse);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, CurrCommunicationLog);

                // Any exception after the reservation releases it, using the flag that the limit
                // check recorded.
                ShadowBalanceFail(requestParameter);

                if (txResponse != null)
                {
                    txResponse.AmountTrxn = Convert.ToString(AmountConverter.ConvertToPiaster(requestParameter.Amount, decimalFraction));
                    StoreTransaction(txResponse, transaction, currCommunicationLog, ex.Message);
                }

                throw ex;
            }

            // The stored transaction and the shadow settlement both use the requested amount in
            // minor units, written over the response's own amount field.
            txResponse.AmountTrxn = Convert.ToString(AmountConverter.ConvertToPiaster(requestParameter.Amount, decimalFraction));

            string res = JsonConvert.SerializeObject(txResponse);

            // Any action code other than "00" is a decline. For example, code "51" with no cached
            // display text gives "declined by mVisa, Code: 51"; when cached text exists, that text
            // replaces the code.
            if (txResponse.ActionCode != "00")
            {
                string exceptionDetails = "declined by mVisa";

                string displayMessage = CacheManager.Instance.GetTransactionResponse(txResponse.ActionCode, true);
                if (!string.IsNullOrWhiteSpace(displayMessage))
                {
                    exceptionDetails = string.Format("{0}, {1}", exceptionDetails, displayMessage);
                }
                else
                {
                    exceptionDetails = string.Format("{0}, Code: {1}", exceptionDetails, txResponse.ActionCode);
                }

                ShadowBalanceFail(requestParameter);

                // The declined row carries a nonzero response code, so StoreTransaction leaves the
                // original unflagged and it can still be refunded.
                StoreTransaction(txResponse, transaction, currCommunicationLog, exceptionDetails);

                throw new SOLRANEXBusinessException(exceptionDetails);
            }

            // Returns the ID of the new refund row, not the original's. That ID then links the
            // refund details, the shadow settlement and the notifications.
            var originalTrxnId = StoreTransaction(txResponse, transaction, currCommunicationLog, string.Empty);

            var refundTransactionDetails = requestParameter.RefundTransactionDetails;
            if (refundTransactionDetails != null)
            {
                // Saving the refund details is best effort: a failure is logged and the approved
                // refund carries on.
                try
                {
                    refundTransactionDetails.OriginalTxnId = originalTrxnId;
                    RefundTransactionDetailsDBHelper.SaveRefundTransactionDetails(refundTransactionDetails);
                }
                catch (Exception ex)
                {
                    LogManager.LogException(ex, CurrCommunicationLog);
                }
            }

            // Must follow StoreTransaction, because it reads currenTransaction and looks up MDR
            // and acquirer fees by the new transaction ID.
            ShadowBalanceSuccess(requestParameter, txResponse, originalTrxnId, executeTransactionReq,
                (int)TransactionTypeLookup.CASH_OUT);

            #region Save Notification
            var currency = CacheManager.Instance.CurrencyList.FirstOrDefault(s => s.Id == Convert.ToInt64(txResponse.CurrencyCode));
            // ValidateRequest already checked terminal.mVisaAccountId for null, so reading .Value
            // here relies on that check.
            var mVisaAccountReceiver = mVisaAccountDBHelper.GetmVisaAccount(terminal.mVisaAccountId.Value);

            UserNotification notification = new UserNotification();
            notification.Date = DateTime.Now;
            notification.TransId = originalTrxnId;
            notification.To = transaction.CardNo;
            notification.ToName = transaction.CardHolderName;

            UserProfile userProfileTerminal = null;
            UserProfile userProfileMerchant = null;

            // For the merchant and for the terminal, only the first profile that has a push token
            // is notified; both can receive a push.
            userProfileMerchant = UserProfileDBHelper.GetMerchantUserProfiles(merchant.MerchantRefId)
                               .FirstOrDefault(x => x.FBToken != null);

            userProfileTerminal = UserProfileDBHelper.GetTerminalUserProfiles(terminal.NodeId)
                               .FirstOrDefault(x => x.FBToken != null);

            decimal txnAmount = default(decimal);
            txnAmount = requestParameter.Amount;
            // With a decimal fraction of 2 the format is "N2", so 1234.5 prints as "1,234.50"
            // under a culture that groups with commas.
            string format = "N" + decimalFraction.ToString();

            // The message text is the same in both branches; only the sender changes. The merchant
            // is the sender when the terminal's mVisa account is flagged as a merchant. Otherwise,
            // including when no account is found, the terminal is the sender.
            if (mVisaAccountReceiver != null && mVisaAccountReceiver.IsMerchant == true)
            {
                //To merchant
                notification.Message = string.Format(GetNotificationMessage(NotificationMessagesEnum.P2M_Refund, CUBELang.EN), FormatAmount(string.Format("{0:" + format + "}", txnAmount), currency.Describtion), transaction.CardHolderName);
                notification.MessageAr = string.Format(GetNotificationMessage(NotificationMessagesEnum.P2M_Refund, CUBELang.AR), FormatAmount(string.Format("{0:" + format + "}", txnAmount), currency.Describtion), transaction.CardHolderName);
                notification.From = Convert.ToString(merchant.MerchantId);
                notification.FromName = merchant.MerchantName;
            }
            else
            {
                //To terminal
                notification.Message = string.Format(GetNotificationMessage(NotificationMessagesEnum.P2M_Refund, CUBELang.EN), FormatAmount(string.Format("{0:" + format + "}", txnAmount), currency.Describtion), transaction.CardHolderName);
                notification.MessageAr = string.Format(GetNotificationMessage(NotificationMessagesEnum.P2M_Refund, CUBELang.AR), FormatAmount(string.Format("{0:" + format + "}", txnAmount), currency.Describtion), transaction.CardHolderName);
                notification.From = Convert.ToString(terminal.TerminalId);
                notification.FromName = terminal.Name;
            }
            notification.MerchantRefId = transaction.MerchantRefId ?? default(int);

            var notificationId = UserNotificationDBHelper.SaveNotification(notification);

            //Send transaction notification to sender & receiver
            if (userProfileMerchant != null)
            {
                string token = userProfileMerchant.FBToken;
                int channel = MapTransactionTypeToChannel(MessageTypeConstants.MT610);
                // Any non-null language other than "EN" gets the Arabic text, and a null language
                // gets English.
                string msg = userProfileMerchant.Lang != null && userProfileMerchant.Lang != CUBELang.EN.ToString() ? notification.MessageAr : notification.Message;
                long id = notificationId;
                CUBELang lang = userProfileMerchant.Lang != null && userProfileMerchant.Lang != CUBELang.EN.ToString() ? CUBELang.AR : CUBELang.EN;

                string txnId = Convert.ToString(originalTrxnId);
                PushNotificationManager.NotifyAsync(token, channel, msg, id, lang, txnId, null, "");
            }
            if (userProfileTerminal != null)
            {
                string token = userProfileTerminal.FBToken;
                int channel = MapTransactionTypeToChannel(MessageTypeConstants.MT610);
                string msg = userProfileTerminal.Lang != null && userProfileTerminal.Lang != CUBELang.EN.ToString() ? notification.MessageAr : notification.Message;
                long id = notificationId;
                CUBELang lang = userProfileTerminal.Lang != null && userProfileTerminal.Lang != CUBELang.EN.ToString() ? CUBELang.AR : CUBELang.EN;

                string txnId = Convert.ToString(originalTrxnId);
                PushNotificationManager.NotifyAsync(token, channel, msg, id, lang, txnId, null, "");
            }

            #endregion Save Notification

            // The external ID returned to the caller is the retrieval reference taken from the
            // mVisa response.
            responseParameter.ExternalTxnId = txResponse.RetrievalRefNr;

            var serializedRes = JsonConvert.SerializeObject(responseParameter);

            string requestLog = RC5DataEncryption.EncryptData(JsonConvert.SerializeObject(requestParameter));
            tlog = RC5DataEncryption.EncryptData(serializedRes);

            // Adds the encrypted request and response JSON to the same communication log row that
            // was created before sending.
            LogManager.LogCommunicationMessageAsync(requestLog, tlog, null, null, 0,
                null, null,
                null, null, 0, null, currCommunicationLog, null);

            responseParameter.Success = SuccessEnum.Success;

            #region Send notification to merchant
            // Reached only on approval, because the decline and exception paths throw earlier.
            // Hangfire serializes these arguments and runs Notify later, so the job works on its
            // own copies rather than this instance's fields. Hangfire replaces the null
            // PerformContext placeholder with the running job's context.
            BackgroundJob.Enqueue(() => Notify(requestParameter, transaction, executeTransactionReq, mVisaTransaction, txResponse, merchantChannel, merchant, terminal, null));
            #endregion Send notification to merchant
            #endregion Execute Transaction Request mVisa
        }

        /// <summary>
        /// Posts a payment notification to the merchant URL and to the aggregator URL, each only
        /// when set, and saves a combined report status on the transaction. It then sends the bank
        /// notification. Any exception is logged and rethrown so Hangfire can retry, and the bank
        /// notification is reached only when no exception occurs.
        /// </summary>
        public void Notify(
            T requestParameter,
            Transaction transaction, ExecuteTransactionReq executeTransactionReq, mVisaTransaction mVisaTransaction, ExecuteTransactionRes txResponse,
            FetchMerchantChannelRes merchantChannel, Merchant merchant, Terminal terminal,
            Hangfire.Server.PerformContext context)
        {
            try
            {
                // A value of 1 means no callback was attempted for that URL. Each status is set to
                // 2 before its attempt and then replaced by the result of Notifiy.
                int status = 1;
                int status2 = 1;
                if (!string.IsNullOrWhiteSpace(merchantChannel.NotifyURL) || !string.IsNullOrWhiteSpace(merchantChannel.AggNotifyURL))
                {
                    if (!string.IsNullOrWhiteSpace(merchantChannel.NotifyURL))
                    {
                        status = 2;

                        string secretKey = string.Empty;
                        // Uses the channel's stored secret key after decrypting it. Without one,
                        // the shared terminal secret key constant is used.
                        if (!string.IsNullOrWhiteSpace(merchantChannel.NotifySecretKey))
                        {
                            secretKey = SOLRANEX.Security.RC4DataEncryption.DecryptData(merchantChannel.NotifySecretKey);
                        }
                        else
                        {
                            secretKey = MwServerConstants.TerminalSecretKey;
                        }

                        #region Construct Notification Request

                        string PANMasked = string.Empty;
                        // Keeps the first six characters and everything from index 12 on, and
                        // replaces the six between them with "XXXXXX". A 16-digit PAN therefore
                        // shows its first six and last four digits. A PAN that is empty or shorter
                        // than 16 leaves PayerAccount empty.
                        if (!string.IsNullOrWhiteSpace(executeTransactionReq.PAN) && executeTransactionReq.PAN.Length >= 16)
                        {
                            PANMasked = executeTransactionReq.PAN.Remove(6, 6).Insert(6, "XXXXXX");
                        }

                        string merchantReference = string.Empty;
                        // The merchant reference is found through the mVisa order and then its QR
                        // order. It stays empty if either is missing or the reference is blank.
                        var mVisaOrder = mVisaOrderDBHelper.GetmVisaOrderBymVisaTransactionId(mVisaTransaction.Id);
                        if (mVisaOrder != null)
                        {
                            var qROrder = QROrderDBHelper.GetQROrderBymVisaOrderId(mVisaOrder.Id);
                            if (qROrder != null && !string.IsNullOrWhiteSpace(qROrder.MerchantReference))
                            {
                                merchantReference = qROrder.MerchantReference;
                            }
                        }

                        NotifyPaymentReq req = new NotifyPaymentReq
                        {
                            MerchantId = Math.Floor(merchant.MerchantId).ToString(),
                            TerminalId = Math.Floor(terminal.TerminalId).ToString(),
                            DateTimeLocalTrxn = DateTime.Now.ToString("yyyyMMddHHmmss"),
                            AuthorizationDateTime = (transaction.Date ?? default(DateTime)).ToString("yyyyMMddHHmmss"),
                            TxnType = TransactionTypeLookup.CASH_OUT,
                            Message = "Approved",
                            PaidThrough = TransactionChannel.API.ToString(),
                            SystemReference = transaction.ID.ToString(),
                            NetworkReference = txResponse.RetrievalRefNr,
                            MerchantReference = merchantReference,
                            Amount = executeTransactionReq.AmountTrxn,
                            Tip = executeTransactionReq.TipAmount,
                            Currency = executeTransactionReq.CurrencyCodeTrxn,
                            PayerAccount = PANMasked,
                            PayerName = transaction.CardHolderName,
                            ActionCode = txResponse.ActionCode,
                            SID = terminal.SID,
                            Token = terminal.Token,
                            Status = "Success",
                            OriginalTxnId = (requestParameter.Transaction.OriginalTxnId.HasValue ? requestParameter.Transaction.OriginalTxnId.Value.ToString() : string.Empty),
                        };
                        #endregion Construct Notification Request

                        status = SendNotificationToMerchant.Notifiy(req, merchant.NotifyURL, secretKey, merchant.MerchantRefId, terminal.NodeId);
                    }

                    if (!string.IsNullOrWhiteSpace(merchantChannel.AggNotifyURL))
                    {
                        status2 = 2;

                        // Copies the aggregator URL and key over the channel's own fields so the
                        // same key selection below applies to the aggregator key. This changes the
                        // merchantChannel object passed in.
                        merchantChannel.NotifyURL = merchantChannel.AggNotifyURL;
                        merchantChannel.NotifySecretKey = merchantChannel.AggNotifySecretKey;

                        string secretKey = string.Empty;
                        if (!string.IsNullOrWhiteSpace(merchantChannel.NotifySecretKey))
                        {
                            secretKey = SOLRANEX.Security.RC4DataEncryption.DecryptData(merchantChannel.NotifySecretKey);
                        }
                        else
                        {
                            secretKey = MwServerConstants.TerminalSecretKey;
                        }

                        #region Construct Notification Request

                        string PANMasked = string.Empty;
                        if (!string.IsNullOrWhiteSpace(executeTransactionReq.PAN) && executeTransactionReq.PAN.Length >= 16)
                        {
                            PANMasked = executeTransactionReq.PAN.Remove(6, 6).Insert(6, "XXXXXX");
                        }

                        string merchantReference = string.Empty;
                        var mVisaOrder = mVisaOrderDBHelper.GetmVisaOrderBymVisaTransactionId(mVisaTransaction.Id);
                        if (mVisaOrder != null)
                        {
                            var qROrder = QROrderDBHelper.GetQROrderBymVisaOrderId(mVisaOrder.Id);
                            if (qROrder != null && !string.IsNullOrWhiteSpace(qROrder.MerchantReference))
                            {
                                merchantReference = qROrder.MerchantReference;
                            }
                        }

                        // Unlike the merchant callback above, which always uses the server clock,
                        // this request takes its local time from the bank's time zone in
                        // production.
                        NotifyPaymentReq req = new NotifyPaymentReq
                        {
                            MerchantId = Math.Floor(merchant.MerchantId).ToString(),
                            TerminalId = Math.Floor(terminal.TerminalId).ToString(),
                            DateTimeLocalTrxn = SOLRANEX_App_GlobalResources.EnvironmentName != EnvironmentName.Production.ToString() ? DateTime.Now.ToString("yyyyMMddHHmmss") : GetDateTimeZone(null, merchant.BankId).ToString("yyyyMMddHHmmss"),
                            AuthorizationDateTime = (transaction.Date ?? default(DateTime)).ToString("yyyyMMddHHmmss"),
                            TxnType = TransactionTypeLookup.CASH_OUT,
                            Message = "Approved",
                            PaidThrough = TransactionChannel.API.ToString(),
                            SystemReference = transaction.ID.ToString(),
                            NetworkReference = txResponse.RetrievalRefNr,
                            MerchantReference = merchantReference,
                            Amount = executeTransactionReq.AmountTrxn,
                            Tip = executeTransactionReq.TipAmount,
                            Currency = executeTransactionReq.CurrencyCodeTrxn,
                            PayerAccount = PANMasked,
                            PayerName = transaction.CardHolderName,
                            ActionCode = txResponse.ActionCode,
                            SID = terminal.SID,
                            Token = terminal.Token,
                            Status = "Success",
                            OriginalTxnId = (transaction.OriginalTxnId.HasValue ? transaction.OriginalTxnId.Value.ToString() : string.Empty),
                        };
                        #endregion Construct Notification Request

                        status2 = SendNotificationToMerchant.Notifiy(req, merchantChannel.AggNotifyURL, secretKey, merchant.MerchantRefId, terminal.NodeId);
                    }

                    // Saves the larger of the two statuses. For example, if no merchant URL is set
                    // (status stays 1) and the aggregator call returns 2, Reported becomes 2. This
                    // runs only when at least one URL is set; otherwise Reported stays as it was.
                    transaction.Reported = status >= status2 ? status : status2;
                    TransactionDBHelper.SaveTransaction(transaction);
                }
            }
            catch (Exception ex)
            {
                // When the job's RetryCount parameter is exactly 10, the transaction is marked as
                // failed before the exception is rethrown.
                int retryCount = context.GetJobParameter<int>("RetryCount");
                if (retryCount == 10)
                {
                    TransactionDBHelper.UpdateTransactionReportedState(transaction.ID, (int)TransactionReportStatus.Fail);
                }

                LogManager.LogException(ex, 0);
                throw ex;
            }

            #region Send Bank Notification

            // Passes the stored transaction amount, and its retrieval reference as the receipt
            // number, under the P2M refund notification type.
            SOLRANEXOperationBase<RequestBase, ResponseBase>.SendTransactionBankNotification(merchant, terminal, transaction?.Amount.GetValueOrDefault().ToString(), transaction.ExternalReceiptNo,
                                            BankNotificationManagementConstants.RefundP2M);

            #endregion Send Bank Notification
        }

        #region Helper methods

        /// <summary>
        /// Runs the shadow balance limit check for the requested amount as a cash-out. The returned
        /// IsShadowUpdated flag is stored before Success is tested, so it is recorded even when the
        /// check throws.
        /// </summary>
        private void CheckBalanceLimit(P2MRefundmVisaReq requestParameter)
        {
            ValidateShadowBalance validateShadowBalance = new ValidateShadowBalance();
            ValidateShadowBalanceReq validateShadowBalanceReq = new ValidateShadowBalanceReq();
            ValidateShadowBalanceRes validateShadowBalanceResponse;

            validateShadowBalanceReq.CurrentMerchant = merchant;
            validateShadowBalanceReq.TxnAmount = AmountConverter.ConvertToPiaster(requestParameter.Amount, decimalFraction).ToString();
            validateShadowBalanceReq.TerminalId = Convert.ToString(requestParameter.Transaction.TerminalId);
            validateShadowBalanceReq.TxnTypeId = (int)TransactionTypeLookup.CASH_OUT;
            // A null CurrencyId is sent as null rather than 0.
            validateShadowBalanceReq.CurrencyId = requestParameter?.Transaction.CurrencyId == null ? (int?)null : (int)requestParameter?.Transaction.CurrencyId;

            validateShadowBalanceResponse = validateShadowBalance.ShadowBalanceCheckLimit(validateShadowBalanceReq);

            isShadowUpdated = validateShadowBalanceResponse.IsShadowUpdated;

            if (!validateShadowBalanceResponse.Success)
            {
                throw new SOLRANEXBusinessException(validateShadowBalanceResponse.ErrorMessage);
            }
        }

        /// <summary>
        /// Sends the same fields as the limit check plus the recorded IsShadowUpdated flag, so the
        /// release can act on the earlier reservation. It refreshes the flag from the response and
        /// never throws on the result.
        /// </summary>
        private void ShadowBalanceFail(P2MRefundmVisaReq requestParameter)
        {
            ValidateShadowBalance validateShadowBalance = new ValidateShadowBalance();
            ValidateShadowBalanceReq validateShadowBalanceReq = new ValidateShadowBalanceReq();
            ValidateShadowBalanceRes validateShadowBalanceResponse;

            validateShadowBalanceReq.CurrentMerchant = merchant;
            validateShadowBalanceReq.TxnAmount = AmountConverter.ConvertToPiaster(requestParameter.Amount, decimalFraction).ToString();
            validateShadowBalanceReq.TerminalId = Convert.ToString(requestParameter.Transaction.TerminalId);
            validateShadowBalanceReq.TxnTypeId = (int)TransactionTypeLookup.CASH_OUT;
            validateShadowBalanceReq.IsShadowUpdated = this.isShadowUpdated;
            validateShadowBalanceReq.CurrencyId = requestParameter?.Transaction.CurrencyId == null ? (int?)null : (int)requestParameter?.Transaction.CurrencyId;

            validateShadowBalanceResponse = validateShadowBalance.ShadowBalanceFail(validateShadowBalanceReq);

            this.isShadowUpdated = validateShadowBalanceResponse.IsShadowUpdated;
        }

        /// <summary>
        /// trxnTypeId is used only in the acquirer fee lookup; the request itself always uses
        /// CASH_OUT. NetAmount comes from CalcNetSettlement, using the response amount, those
        /// acquirer fees and the MDR value looked up for the new transaction.
        /// </summary>
        private void ShadowBalanceSuccess(P2MRefundmVisaReq requestParameter, ExecuteTransactionRes txResponse, long trxnId, ExecuteTransactionReq executeTransactionReq, int trxnTypeId)
        {
            ValidateShadowBalance validateShadowBalance = new ValidateShadowBalance();
            AMSService amsService = new AMSService();
            ValidateShadowBalanceRes validateShadowBalanceResponse;

            var mdrValue = amsService.GetMDRValue(trxnId);

            var validateShadowBalanceReq = new ValidateShadowBalanceReq
            {
                CurrentMerchant = merchant,
                TxnAmount = txResponse.AmountTrxn,
                TrxnId = trxnId,
                TerminalId = Convert.ToString(requestParameter.Transaction.TerminalId),
                TxnTypeId = (int)TransactionTypeLookup.CASH_OUT,
                NetAmount = TransactionManager.CalcNetSettlement((int)TransactionTypeLookup.CASH_OUT, Convert.ToDecimal(txResponse.AmountTrxn), null, null, amsService.GetAcquirerFees(Convert.ToDecimal(txResponse.AmountTrxn), merchant.MerchantRefId, merchant.BankId.GetValueOrDefault(), trxnTypeId, Convert.ToInt32(txResponse.CurrencyCode)), mdrValue, merchant.BankId.GetValueOrDefault()),
                MDRValue = mdrValue,
                Transaction = currenTransaction,
                CurrencyId = currenTransaction.CurrencyId == null ? (int?)null : (int)currenTransaction.CurrencyId
            };
            validateShadowBalanceResponse = validateShadowBalance.ShadowBalanceSuccess(validateShadowBalanceReq, false);

            this.isShadowUpdated = validateShadowBalanceResponse.IsShadowUpdated;
        }

        /// <summary>
        /// Returns 0 without saving when the response is null. Otherwise it inserts a new refund
        /// row that points back to the original through OriginalTxnId and returns the new row's ID.
        /// </summary>
        private long StoreTransaction(ExecuteTransactionRes response, Transaction originalTransaction, long communicationLogId, string responseErrorMessage)
        {
            long trxnId = 0;

            if (response == null)
            {
                return trxnId;
            }

            Transaction transaction = new Transaction();
            transaction.Date = DateTime.Now;
            // AmountTrxn here is the requested amount in minor units, which Execute writes before
            // every call.
            transaction.Amount = Convert.ToDecimal(response.AmountTrxn);
            transaction.MerchantId = merchant.MerchantId;
            transaction.MerchantRefId = merchant.MerchantRefId;
            transaction.TerminalId = terminal.TerminalId;
            transaction.TerminalNodeId = terminal.NodeId;
            // short.Parse and the Convert.ToInt32 calls below throw if the response currency or
            // action code is not numeric.
            transaction.CurrencyId = short.Parse(response.CurrencyCode);
            transaction.ResponseCode = Convert.ToInt32(response.ActionCode);
            transaction.TxnTypeId = (int)TransactionTypeLookup.CASH_OUT;
            transaction.CardNo = originalTransaction.CardNo;
            transaction.CardHolderName = originalTransaction.CardHolderName;
            transaction.MerchantName = response.MerchantName;
            transaction.ExternalReceiptNo = response.RetrievalRefNr;
            transaction.OriginalTxnId = originalTransaction.ID;

            var tMerchantDetails = TerminalMerchantDBHelper.GetTerminalMerchantByNodeId(terminal.NodeId).FirstOrDefault();

            if (tMerchantDetails != null)
            {
                transaction.MerchantBranchId = tMerchantDetails.MerchantBranchId;
            }

            // The save returns the new ID, which is written back onto the object and returned.
            transaction.ID = TransactionDBHelper.SaveTransaction(transaction);
            trxnId = transaction.ID;

            // These two fields are set after the insert, on the object kept in currenTransaction
            // that ShadowBalanceSuccess passes on. ExtraInformation is empty for action code 0 and
            // holds the error text otherwise.
            transaction.AggregatorId = merchant.AggregatorId;
            transaction.ExtraInformation = Convert.ToInt32(response.ActionCode) == 0 ? string.Empty : responseErrorMessage;

            currenTransaction = transaction;

            // Only an approval, meaning the action code parses to 0, flags the original as
            // refunded; ValidateRequest then rejects any further refund of it.
            if (Convert.ToInt32(response.ActionCode) == 0)
            {
                originalTransaction.IsRefunded = true;
                TransactionDBHelper.SaveTransaction(originalTransaction);
            }

            // Links the communication log row to the new transaction ID.
            LogManager.LogCommunicationMessage(null, null, null, null, transaction.ID, null, null, null, null, 0, null, communicationLogId, null, null, null, null, null, null);

            return trxnId;
        }

        protected string FormatAmount(string amount, string currencyCode)
        {
            // Puts the currency first, so ("1,234.50", "USD") gives "USD 1,234.50".
            return string.Format("{0} {1}", currencyCode, amount);
        }

        protected string GetNotificationMessage(NotificationMessagesEnum messageKey, CUBELang lang)
        {
            // The message is looked up by the enum name in the resource set for the language's
            // culture. A missing or blank resource gives an empty string, and the notification
            // text formatted from it is then empty.
            CultureInfo cultureInfo = GetCulture(lang);

            var message = NotificationMessages.ResourceManager.GetObject(messageKey.ToString(), cultureInfo);

            if (message != null && !string.IsNullOrWhiteSpace(message.ToString()))
            {
                return message.ToString();
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Maps MT200 to App, MT700 to Integration, MT600 to P2M and MT220 to BillPayment. Any
        /// other type, including zero or a negative number, gives 0.
        /// </summary>
        private int MapTransactionTypeToChannel(int typeId)
        {
            int channel = 0;

            //app - 1
            //Integration - 2
            //P2M - 3

            if (typeId > 0)
            {
                if (typeId == MessageTypeConstants.MT200)
                {
                    channel = (int)NotificationChannel.App;
                }
                else if (typeId == MessageTypeConstants.MT700)
                {
                    channel = (int)NotificationChannel.Integration;
                }
                else if (typeId == MessageTypeConstants.MT600)
                {
                    channel = (int)NotificationChannel.P2M;
                }
                else if (typeId == MessageTypeConstants.MT220)
                {
                    channel = (int)NotificationChannel.BillPayment;
                }
            }

            return channel;
        }
        #endregion Helper methods
    }
}
