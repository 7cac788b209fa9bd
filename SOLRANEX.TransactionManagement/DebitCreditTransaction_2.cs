/*
 * Debits or credits a stored-value merchant account and then reports the result. FillPipelineData
 * replaces the request currency with the bank's default and sets the pipeline and audit flags.
 * Execute checks the merchant and the shadow balance, saves the transaction through
 * StoreTransaction, and sends an in-app and push notification. StoreTransaction confirms the
 * shadow balance with net settlement and MDR figures, then queues Notify as a Hangfire background
 * job. Notify posts to the merchant and aggregator URLs, records the report status on the
 * transaction and finally sends a bank notification.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.BalanceManagement;
using Common.Message.Framework.core;
using Common.Message.IntegrationMessages;
using Common.Message.TransactionMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using Hangfire;
using SOLRANEX.DBHelper;
using SOLRANEX.Security;
using SOLRANEX.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;


namespace SOLRANEX.TransactionManagement
{
    public class DebitCreditTransaction<T, R> : TransformOperationBase<T, R>
        where T : DebitCreditTransactionReq, new()
        where R : DebitCreditTransactionRes, new()
    {
        public override void FillPipelineData(T requestParameter)
        {
            // The incoming CurrencyCode is discarded: the bank's default currency parameter is
            // parsed as a short, and Convert.ToInt16 throws if the stored value is not a number in
            // the Int16 range.
            requestParameter.CurrencyCode = Convert.ToInt16(SysConfigurationManager.GetDefaultCurrency(requestParameter.BankId).ParamValue);

            IsAllowPipeline = true;
            IsAllowAudit = true;
            PipelineOperation = PipelineOperations.DebitCreditMerchant;
            PermisionForApproved = PipelineOperations.DebitCreditMerchant;
            BankIdForAudit = requestParameter.BankId;
            // Any action other than Debit, including an unset value, is audited as a merchant
            // credit.
            PipelineAction = requestParameter.TransactionAction == TransactionAction.Debit ? PipelineActions.DebitMerchant : PipelineActions.CreditMerchant;
            PipelineMagicField = null;
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            var currentMerchant = DBHelper.MerchantDBHelper.GetMerchant(requestParameter.MerchantRefId, true);
            // A missing merchant and one without a stored-value account both fail with the same
            // InvalidMerchant error, so callers cannot tell them apart.
            if (currentMerchant == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidMerchant);
            }

            if (currentMerchant.IsSVAAccount == false)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidMerchant);
            }

            //Check merchant channel
            var merchantChannel = new FetchMerchantChannel().ExecuteOperation(new FetchMerchantChannelReq() { Merchant = currentMerchant });


            // As in FillPipelineData, every action other than Debit is treated as a credit and
            // mapped to CreditDirect.
            var isDebit = requestParameter.TransactionAction == TransactionAction.Debit;
            var txnTypeId = isDebit ? (int)TransactionTypeLookup.DebitDirect : (int)TransactionTypeLookup.CreditDirect;

            var validateShadowBalanceOperation = new ValidateShadowBalance();

            // The currency's decimal fraction drives both the amount conversion below and the
            // number of decimals shown in the user notification.
            var numberDecink = CurrencyManagement.GetDecimalFraction(requestParameter.CurrencyCode);


            // The shadow balance is checked before any transaction row exists, so a rejected
            // amount leaves no stored transaction.
            var validateShadowBalanceRes = validateShadowBalanceOperation.ShadowBalanceCheckLimit(new ValidateShadowBalanceReq()
            {
                CurrentMerchant = currentMerchant,
                TxnAmount = AmountConverter.ConvertToPiaster(requestParameter.AmountTxn, numberDecink).ToString(),
                TxnTypeId = txnTypeId,
                CurrencyId = requestParameter.CurrencyCode
            }, isDebit, false);
            // A failed check and a check that did not update the shadow balance both abort with
            // the check's own error message.
            if (validateShadowBalanceRes.Success == false || validateShadowBalanceRes.IsShadowUpdated == false)
            {
                throw new SOLRANEXBusinessException(validateShadowBalanceRes.ErrorMessage);
            }

            // The amount is converted again with the same decimal fraction, so the stored amount
            // matches the value checked above; the saved transaction ID is returned to the caller.
            responseParameter.TransactionId = StoreTransaction(AmountConverter.ConvertToPiaster(requestParameter.AmountTxn, numberDecink), currentMerchant, txnTypeId, merchantChannel, requestParameter.CurrencyCode);

            // The in-app notification runs synchronously and uses the unconverted request amount,
            // while the URL notifications were queued inside StoreTransaction.
            HandelNotification(currentMerchant, responseParameter.TransactionId, (TransactionTypeLookup)txnTypeId, requestParameter.AmountTxn, numberDecink);
        }

        /// <summary>
        /// Saves a direct debit or credit, finalises the shadow balance with settlement figures,
        /// and queues the URL notifications; returns the new transaction ID.
        /// </summary>
        private long StoreTransaction(decimal amount, Merchant merchant, int TxnTypeId, FetchMerchantChannelRes merchantChannel,short currencyCode)
        {
            var transaction = new Transaction();
            transaction.Date = GetDateTimeZone(null, merchant.BankId);
            transaction.Amount = amount;
            transaction.MerchantId = merchant.MerchantId;
            transaction.MerchantRefId = merchant.MerchantRefId;
            transaction.CurrencyId = currencyCode;
            // ResponseCode is fixed to 0, which is the value the post-save branch tests for.
            transaction.ResponseCode = 0;
            transaction.TxnTypeId = TxnTypeId;



            // The ID returned by SaveTransaction is written back to the object, because the MDR
            // lookup, the shadow balance call and the background job all read transaction.ID.
            var ID = transaction.ID = TransactionDBHelper.SaveTransaction(transaction);

            // This branch runs whenever SaveTransaction leaves ResponseCode at the 0 set above.
            if (transaction.ResponseCode == 0)
            {
                #region Terminal Shadow Balance

                var shadow = new ValidateShadowBalance();
                var amrOperation = new AMSService();

                // The MDR value is looked up by transaction ID, so it has to come after the save.
                var mdr = amrOperation.GetMDRValue(transaction.ID);

                // NetAmount comes from CalcNetSettlement using amount, tip, fee, acquirer fees and
                // MDR; Convert.ToDecimal turns a null tip or fee into 0, and Convert.ToString
                // turns a null TerminalId into an empty string.
                shadow.ShadowBalanceSuccess(new ValidateShadowBalanceReq()
                {
                    CurrentMerchant = merchant,
                    TxnAmount = transaction.Amount.GetValueOrDefault().ToString(),
                    TrxnId = transaction.ID,
                    TerminalId = Convert.ToString(transaction.TerminalId),
                    TxnTypeId = TxnTypeId,
                    NetAmount = TransactionManager.CalcNetSettlement(TxnTypeId, Convert.ToDecimal(transaction.Amount),
                        Convert.ToDecimal(transaction.TipAmount), Convert.ToDecimal(transaction.FeeAmount),
                        amrOperation.GetAcquirerFees(Convert.ToDecimal(transaction.Amount),
                        merchant.MerchantRefId, merchant.BankId, TxnTypeId,
                        Convert.ToInt32(transaction.CurrencyId)), mdr, merchant.BankId.GetValueOrDefault()),
                    MDRValue = mdr,
                    Transaction = transaction,
                    CurrencyId = transaction.CurrencyId
                }, false);
                #endregion
            }

            #region Notification

            // Hangfire serialises the arguments and runs Notify later on a worker, so a failing
            // notification does not undo the saved transaction; Hangfire supplies its own
            // PerformContext for the context parameter when the job runs.
            BackgroundJob.Enqueue(() => Notify(merchant, TxnTypeId, merchantChannel, transaction, null));


            #endregion
            return ID;
        }

        /// <summary>
        /// Background job body: sends the user and aggregator notifications, stores the combined
        /// Reported status, and on success sends the bank notification; any exception is logged and
        /// rethrown so the job counts as failed and can be retried.
        /// </summary>
        public void Notify( Merchant merchant, int TxnTypeId, FetchMerchantChannelRes merchantChannel,Transaction transaction,
            Hangfire.Server.PerformContext context)
        {
            try
            {
                // Both statuses start as Other, so a URL that is not configured leaves its side at
                // Other when the two are combined below.
                var notifyUserOStatus = (int)NotifyState.Other;
                var notifyMerchantStatus = (int)NotifyState.Other;

                #region Notification
                // With neither URL configured, nothing is sent and Reported is not saved, but the
                // bank notification at the end still runs.
                if (!string.IsNullOrWhiteSpace(merchantChannel.NotifyURL) || !string.IsNullOrWhiteSpace(merchantChannel.AggNotifyURL))
                {
                    #region NotifyUser
                    if (!string.IsNullOrWhiteSpace(merchantChannel.NotifyURL))
                    {
                        notifyUserOStatus = (int)NotifyState.Retry;

                        // A stored channel key is RC4-decrypted; without one, the terminal key
                        // from the constants is used instead.
                        var secretkey = string.Empty;
                        if (!string.IsNullOrWhiteSpace(merchantChannel.NotifySecretKey))
                        {
                            secretkey = RC4DataEncryption.DecryptData(merchantChannel.NotifySecretKey);
                        }
                        else
                        {
                            secretkey = MwServerConstants.TerminalSecretKey;
                        }
                        var mercahntReference = string.Empty;

                        // MerchantReference is always empty, and PaidThrough is the
                        // TransactionChannel name for value -1, or the text "-1" if the enum has
                        // no such member; both timestamps use the 14-digit yyyyMMddHHmmss layout.
                        var notificaitobReq = new NotifyPaymentReq()
                        {
                            MerchantId = Math.Floor(merchant.MerchantId).ToString(),
                            DateTimeLocalTrxn = GetDateTimeZone(null, merchant.BankId).ToString("yyyyMMddHHmmss"),
                            AuthorizationDateTime = transaction.Date.GetValueOrDefault().ToString("yyyyMMddHHmmss"),
                            TxnType = (TransactionTypeLookup)TxnTypeId,
                            Message = "Approved",
                            PaidThrough = ((TransactionChannel)(-1)).ToString(),
                            SystemReference = transaction.ID.ToString(),
                            MerchantReference = mercahntReference,
                            Amount = transaction.Amount.ToString(),
                            Tip = transaction.TipAmount.ToString(),
                            Currency = transaction.CurrencyId.ToString(),
                            PayerName = transaction.CardHolderName,
                            Status = "Success",
                            ActionCode = MiGSConstants.SuccessActionCode
                        };
                        // Notifiy returns the resulting NotifyState value, which replaces the
                        // Retry set above.
                        notifyUserOStatus = SendNotificationToMerchant.Notifiy(notificaitobReq, merchantChannel.NotifyURL, secretkey,
                            merchant.MerchantRefId);

                    }

                    #endregion

                    #region Aggregation Notification
                    if (!string.IsNullOrWhiteSpace(merchantChannel.AggNotifyURL))
                    {
                        notifyMerchantStatus = (int)NotifyState.Retry;
                        // The aggregator URL and key are copied into the NotifyURL fields so the
                        // same key handling applies; from here on the channel object no longer
                        // holds the user URL.
                        merchantChannel.NotifyURL = merchantChannel.AggNotifyURL;
                        merchantChannel.NotifySecretKey = merchantChannel.AggNotifySecretKey;
                        var secretkey = string.Empty;
                        if (!string.IsNullOrWhiteSpace(merchantChannel.NotifySecretKey))
                        {
                            secretkey = RC4DataEncryption.DecryptData(merchantChannel.NotifySecretKey);
                        }
                        else
                        {
                            secretkey = MwServerConstants.TerminalSecretKey;
                        }


                        var mercahntReference = string.Empty;

                        // Carries the same fields as the user notification, but goes to the
                        // aggregator URL with the aggregator key.
                        var notificaitobReq = new Common.Message.IntegrationMessages.NotifyPaymentReq()
                        {
                            MerchantId = Math.Floor(merchant.MerchantId).ToString(),
                            DateTimeLocalTrxn = GetDateTimeZone(null, merchant.BankId).ToString("yyyyMMddHHmmss"),
                            AuthorizationDateTime = transaction.Date.GetValueOrDefault().ToString("yyyyMMddHHmmss"),
                            TxnType = (TransactionTypeLookup)TxnTypeId,
                            Message = "Approved",
                            Status = "Success",
                            PaidThrough = ((TransactionChannel)(-1)).ToString(),
                            SystemReference = transaction.ID.ToString(),
                            MerchantReference = mercahntReference,
                            Amount = transaction.Amount.ToString(),
                            Tip = transaction.TipAmount.ToString(),
                            Currency = transaction.CurrencyId.ToString(),
                            PayerName = transaction.CardHolderName,
                            ActionCode = MiGSConstants.SuccessActionCode
                        };
                        notifyMerchantStatus = SendNotificationToMerchant.Notifiy(notificaitobReq, merchantChannel.NotifyURL, secretkey, merchant.MerchantRefId);
                    }

                    #endregion

                    //if at leat one of them not success then we need to retry
                    transaction.Reported = notifyUserOStatus >= notifyMerchantStatus ? notifyUserOStatus : notifyMerchantStatus;

                    // SaveTransaction is called again with the same object, which now carries the
                    // Reported value.
                    TransactionDBHelper.SaveTransaction(transaction);
                }

                #endregion
            }
            catch (Exception ex)
            {
                // On the tenth recorded Hangfire retry the transaction's report state is set to
                // Halt before the exception is rethrown; earlier attempts only log and rethrow.
                if (context.GetJobParameter<int>("RetryCount") == 10 )
                {
                    TransactionDBHelper.UpdateTransactionReportedState(transaction.ID, (int)TransactionReportState.Halt);
                }
                LogManager.LogException(ex, 0, null);
                throw ex;
            }

            // Reached only when the try block completes, because the catch always rethrows; the
            // amount is sent as text and the transaction type is mapped to the bank's notification
            // type.
            SendTransactionBankNotification(merchant, null, transaction?.Amount.GetValueOrDefault().ToString(), transaction.ExternalReceiptNo, TransactionTypeUtility.MapToBankNotificationTransactionType(TxnTypeId));

        }

        /// <summary>
        /// Saves a bilingual in-app notification for the merchant and pushes it to one device if
        /// any profile has a token.
        /// </summary>
        private void HandelNotification(Merchant merchant, long transactionId, TransactionTypeLookup txnType, decimal amount, int decimalFraction)
        {
            var notifyref = new UserNotification();
            notifyref.Date = GetDateTimeZone(null, merchant.BankId);
            notifyref.TransId = transactionId;
            var amountConv = amount;
            var messageType = txnType == TransactionTypeLookup.CreditDirect ? NotificationMessagesEnum.CreditMerchant : NotificationMessagesEnum.DebitMerchant;
            // With decimalFraction 3 the format becomes {0:N3}, so 1234.5 renders as 1,234.500
            // under an English culture, and FormatAmount then puts the currency label, a space and
            // that number together.
            notifyref.Message = string.Format(GetNotificationMessage(messageType, CUBELang.En), FormatAmount(string.Format("{0:N" + decimalFraction + "}", amountConv), PWMSCommunicatorConstants.Currency));
            notifyref.MessageAr = string.Format(GetNotificationMessage(messageType, CUBELang.Ar), FormatAmount(string.Format("{0:N" + decimalFraction + "}", amountConv), PWMSCommunicatorConstants.CurrencyAr));



            UserProfile profileToken = null;

            var userProfiles = UserProfileDBHelper.GetMerchantUserProfiles(merchant.MerchantRefId);
            // Only the first profile with a non-null FBToken receives a push; other users of the
            // merchant get just the stored notification.
            profileToken = userProfiles.FirstOrDefault(x => x.FBToken != null);

            notifyref.MerchantRefId = merchant.MerchantRefId;

            // The notification is stored before any push, and the stored record is passed along
            // with the push.
            var storedNotification = UserNotificationDBHelper.SaveNotification(notifyref);


            if (profileToken != null)
            {
                // A null Lang or one equal to "En" selects the English text; any other value
                // selects Arabic, for both the message and the language argument.
                PushNotificationManager.NotifyAsync(profileToken.FBToken, (int)AlertTemplatesEnum.FBTransNotification,
               profileToken.Lang!=null&& profileToken.Lang != CUBELang.En.ToString() ? notifyref.MessageAr : notifyref.Message, storedNotification, profileToken.Lang != null && profileToken.Lang != CUBELang.En.ToString() ? CUBELang.Ar : CUBELang.En, notifyref.TransId.ToString());

            }
        }

        /// <summary>
        /// Places the currency label before the amount, separated by a space.
        /// </summary>
        protected string FormatAmount(string amount, string currencyCode)
        {
            return String.Format("{0} {1}", currencyCode, amount);
        }
    }
}
