/*
 * Helpers for one part of the transaction pipeline: saving transaction details, fees, refunds,
 * foreign-currency data and batch settlements; checking and updating the merchant shadow balance;
 * sending receipt SMS; storing and fetching card tokens; and choosing which host a request is
 * routed to. Several of them share state held on the class instance. UpdateHostIdByOriginalTrxn
 * sets originalTrxn, and the shadow-balance methods later read it for the original amount.
 * ShadowBalanceCheckLimit, ShadowBalanceSuccess and ShadowBalanceFail each store the returned
 * IsShadowUpdated in isShadowUpdated. ShadowBalanceFail sends that flag back, so it sees what the
 * earlier call recorded. SMS text is built on a background job, not in the request itself.
 */
#region Imports

using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.CubeMessages;
using Framework.Manager;
using Hangfire;
using MeezaDigitalIntegrationAdapter.QRParser;
using SOLRANEX.DBHelper;
using SOLRANEX.EntityDBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.ISOEngine;
using SOLRANEX.Security;
using SOLRANEX.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using Common.Exceptions;
using Common.Message.BalanceManagement;
using Common.Message.BankNotificationManagement;
using Common.Message.IntegrationMessages.Tokenization;
using Merchant = Common.DbPropertyLayer.Merchant;
using Terminal = Common.DbPropertyLayer.Terminal;

#endregion Imports

namespace Framework.Core
{
    public partial class ExecuteTransaction<T, R> : CubeOperationBase<T, R> where T : ExecuteTransactionReq, new() where R : ExecuteTransactionRes, new()
    {
        /// <summary>
        /// Writes one TransactionDetails row keyed by the saved transaction's ID, so the
        /// transaction must already be persisted and have its ID. It copies the client IP, device
        /// fingerprint and source from the request; installmentMonths stays null when no instalment
        /// plan applies.
        /// </summary>
        public static void SaveTransactionDetails(ExecuteTransactionReq posModel, Transaction transaction, int? installmentMonths)
        {
            TransactionDetailsDBHelper.Save(new TransactionDetails
            {
                TransactionId = transaction.ID,
                InstallmentMonths = installmentMonths,
                IPAddress = posModel.EComIp,
                DeviceFingerprint = posModel.DeviceFingerPrint,
                TxnSource = posModel.TxnSource
            });
        }

        /// <summary>
        /// Persists the exchange rate, foreign amount and foreign currency code from the request
        /// and returns the ID the DB helper gives the new row. ForeignAmount is stored as text
        /// through ToString.
        /// </summary>
        private static long SaveDCCTransaction(ExecuteTransactionReq posModel)
        {
            return DCCTransactionDBHelper.SaveDCCTransaction(new DCCTransaction
            {

                ExchangeRate = posModel.ExchangeRate,
                ForeignAmount = posModel.ForeignAmount.ToString(),
                ForeignCurrency = posModel.ForeignCurrencyCode
            });
        }

        /// <summary>
        /// Links the current transaction to its original and, for successful refund or void
        /// requests, marks that original as refunded.
        /// </summary>
        private static void UpdateOriginalTransaction(ExecuteTransactionReq posModel, ExecuteTransactionRes response, Transaction transaction)
        {
            // host is read only in the branch below, which is reached when no
            // OriginalTransactionId was given.
            var host = MWServer.Instance.HostsFactory.HostsList.FirstOrDefault(x => x.HostID == posModel.HostID);

            TransactionData tran = null;
            // Lookup order is an explicit original ID first, then the external receipt number plus
            // terminal for MerchantPAPG hosts, then TransactionNo used as an RRN. Only the first
            // branch that applies is taken.
            if (posModel.OriginalTransactionId > 0)
            {
                tran = TransactionDBHelper.GetTransaction(posModel.OriginalTransactionId);
            }
            else if (host.MessageFormat == MessageFormat.MerchantPAPG)
            {
                tran = TransactionDBHelper.GetTransactionByExternalReceiptNumberAndTerminal(posModel.TransactionNo
                , Convert.ToDecimal(posModel.CardAcceptorTerminalID));
            }
            else if (!string.IsNullOrWhiteSpace(posModel.TransactionNo))
            {
                tran = TransactionDBHelper.GetTransactionByRRN(posModel.TransactionNo, null, null, null);
                // If no row matches the RRN, TransactionNo is read as a numeric transaction ID
                // instead; a non-numeric value makes Convert.ToInt64 throw.
                if (tran == null)
                {
                    tran = TransactionDBHelper.GetTransaction(Convert.ToInt64(posModel.TransactionNo));
                }
            }

            if (tran != null)
            {
                // The link is set on the in-memory transaction only; the caller is responsible for
                // saving it.
                transaction.OriginalTxnId = tran.ID;

                //CUBE-6563 MIGS refund and void sale txns refund flag update process added
                if (response.ActionCode == MiGSConstants.SuccessActionCode && (posModel.ProcessingCode == MiGSConstants.refundPC || posModel.ProcessingCode == MiGSConstants.VoidsaleAuth))
                {
                    // IsRefunded is set unless the processing code equals saleCapture. The
                    // original row is saved in either case once the success and refund-or-void
                    // test passes.
                    if (posModel.ProcessingCode != MiGSConstants.saleCapture)
                    {
                        tran.IsRefunded = true;
                    }
                    TransactionDBHelper.SaveTransaction(tran);
                }
            }
        }

        /// <summary>
        /// Adds one fee or tip row against a saved transaction, stamped with the server's local
        /// time. feeType is stored as its integer value.
        /// </summary>
        public static void SaveFeesORTips(Transaction transaction, decimal amount, TransactionFeeType feeType)
        {
            TransactionFeeDBHelper.SaveTransactionFee(new TransactionFee
            {
                TransactionId = transaction.ID,
                Amount = amount,
                Date = DateTime.Now,
                FeeType = (int)feeType
            });
        }

        /// <summary>
        /// Records why and from where a refund was made. The current transaction's ID is stored in
        /// OriginalTxnId.
        /// </summary>
        public static void SaveRefundTransactionDetails(ExecuteTransactionReq posModel, Transaction transaction)
        {
            RefundTransactionDetails refundDetails = new RefundTransactionDetails
            {
                RefundReason = posModel.RefundReason,
                OriginalTxnId = transaction.ID
            };

            // Web requests carry their own source and creator user. Every other request is stored
            // with the fixed source value 3 and no creator.
            if (posModel.IsWebRequest)
            {
                refundDetails.RefundSource = posModel.RefundSource;
                refundDetails.RefundUserCreatorId = posModel.RefundUserCreatorId;
            }
            else
            {
                refundDetails.RefundSource = 3;
            }
            RefundTransactionDetailsDBHelper.SaveRefundTransactionDetails(refundDetails);
        }

        /// <summary>
        /// Parses the settlement totals sent in field 63, stores them as a Settlement, then
        /// attaches the batch's transactions to it.
        /// </summary>
        public void StoreSettlementInDB(ExecuteTransactionReq transaction, Merchant merchant, Terminal terminal)
        {
            try
            {
                Settlement settle = new Settlement();
                // BatchID, merchant ID and terminal ID arrive as strings and must be numeric, or
                // Convert throws and the catch below logs and rethrows.
                settle.BatchId = Convert.ToInt32(transaction.BatchID);
                settle.MerchantId = Convert.ToDecimal(transaction.CardAcceptorIDcode);
                settle.MerchantRefId = merchant.MerchantRefId;
                settle.TerminalId = Convert.ToDecimal(transaction.CardAcceptorTerminalID);
                settle.TerminalNodeId = terminal.NodeId;
                settle.Date = DateTime.Now;

                // B63 is read as fixed-width digits and consumed from the front: 3 for the sale
                // count, 12 for sale totals, 3 for the refund count and 12 for refund totals, 30
                // in total. For example, "005000000012500002000000002000" gives 5 sales totalling
                // 12500 and 2 refunds totalling 2000. The request's B63 is shortened in place, so
                // any later reader sees only what follows these 30 characters.
                settle.SalesCount = Convert.ToInt32(transaction.B63.Substring(0, 3));
                transaction.B63 = transaction.B63.Remove(0, 3);
                // Totals go through Convert.ToInt32, so a 12-digit value above 2147483647 throws
                // OverflowException.
                settle.SaleTotals = Convert.ToInt32(transaction.B63.Substring(0, 12));
                transaction.B63 = transaction.B63.Remove(0, 12);
                settle.RefundCount = Convert.ToInt32(transaction.B63.Substring(0, 3));
                transaction.B63 = transaction.B63.Remove(0, 3);
                settle.RefundTotals = Convert.ToInt32(transaction.B63.Substring(0, 12));
                transaction.B63 = transaction.B63.Remove(0, 12);

                // The settlement must be saved first, because its new ID is what the batch's
                // transactions are updated with below.
                var settlementId = SettlementDBHelper.SaveSettlement(settle);

                var hostObj = MWServer.Instance.HostsFactory.HostsList.FirstOrDefault(x => x.HostID == transaction.HostID);
                // If the request's HostID matches no known host, 0 is passed as the host
                // reference.
                int hostId = 0;

                if (hostObj != null)
                {
                    hostId = hostObj.HostRefId;
                }

                // update all trans with current refnumber and hostId
                SettlementDBHelper.UpdateSettlementTransactions(settle.TerminalNodeId, settle.MerchantRefId, settle.BatchId, hostId, settlementId);
            }
            catch (Exception ex)
            {
                // Exceptions are logged here and then passed on to the caller.
                LogManager.LogException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Reports a failed transaction to the shadow-balance service. isShadowUpdated is sent so
        /// the service knows whether an earlier call changed the balance, and the result then
        /// replaces the field.
        /// </summary>
        private void ShadowBalanceFail(ExecuteTransactionReq requestParameter, decimal merchantRefId)
        {
            var balance = new ValidateShadowBalance();
            var validate = balance.ShadowBalanceFail(new ValidateShadowBalanceReq()
            {
                CurrentMerchant = transactionMerchant,
                TxnAmount = requestParameter.AmountTrxn,
                FeeAmount = requestParameter.FeeAmount,
                TipAmount = requestParameter.TipAmount,
                TerminalId = requestParameter.CardAcceptorTerminalID,
                TxnTypeId = TxnTypeId.GetValueOrDefault(),
                IsShadowUpdated = isShadowUpdated,
                CurrencyId = Convert.ToInt32(requestParameter.CurrencyCodeTrxn)
            });
            isShadowUpdated = validate.IsShadowUpdated;
        }

        /// <summary>
        /// Checks the request against the merchant's shadow-balance limit before the transaction
        /// goes ahead.
        /// </summary>
        private void ShadowBalanceCheckLimit(ExecuteTransactionReq requestParameter)
        {
            var balance = new ValidateShadowBalance();
            var shedBalReq = new ValidateShadowBalanceReq()
            {
                CurrentMerchant = transactionMerchant,
                TxnAmount = requestParameter.AmountTrxn,
                FeeAmount = requestParameter.FeeAmount,
                TipAmount = requestParameter.TipAmount,
                TerminalId = requestParameter.CardAcceptorTerminalID,
                TxnTypeId = TxnTypeId.GetValueOrDefault(),
                OriginalTxnAmount = originalTrxn?.Amount.GetValueOrDefault()
            };
            shedBalReq.CurrencyId = Convert.ToInt32(requestParameter.CurrencyCodeTrxn);
            var validate = balance.ShadowBalanceCheckLimit(shedBalReq);

            // The flag is stored before the success check, so a later ShadowBalanceFail still sees
            // it even when this method throws.
            isShadowUpdated = validate.IsShadowUpdated;
            if (!validate.Success)
            {
                // A failed check stops the transaction with a business exception carrying the
                // service's message.
                throw new SOLRANEXBusinessException(validate.ErrorMessage);
            }
        }

        /// <summary>
        /// Posts a successful transaction to the shadow balance, together with the net settlement
        /// it computes from the amounts, acquirer fees and MDR.
        /// </summary>
        private void ShadowBalanceSuccess(T requestParameter, R responseParameter, long braroNiaRefNo,
            decimal merchantRefId)
        {
            var balance = new ValidateShadowBalance();
            var svc = new AMSService();
            decimal? mdrValue = svc.GetMDRValue(braroNiaRefNo);
            // Empty amount, tip or fee strings count as "0", so a request with only an amount
            // still yields a net value. Acquirer fees are looked up for the amount, merchant,
            // bank, transaction type and currency before the net is calculated.
            var net = TransactionManager.CalcNetSettlement(TxnTypeId.GetValueOrDefault(),
                Convert.ToDecimal(string.IsNullOrEmpty(requestParameter.AmountTrxn) ? "0" : requestParameter.AmountTrxn),
                Convert.ToDecimal(string.IsNullOrEmpty(requestParameter.TipAmount) ? "0" : requestParameter.TipAmount),
                Convert.ToDecimal(string.IsNullOrEmpty(requestParameter.FeeAmount) ? "0" : requestParameter.FeeAmount),
                svc.GetAcquirerFees(
                    Convert.ToDecimal(string.IsNullOrEmpty(requestParameter.AmountTrxn) ? "0" : requestParameter.AmountTrxn),
                    (int)merchantRefId, bankId, TxnTypeId.GetValueOrDefault(),
                    Convert.ToInt32(requestParameter.CurrencyCodeTrxn)),
                mdrValue,
                bankId.GetValueOrDefault()
            );

            // For anonymous requests from a merchant with IsMoMoPay set and a MomoPayAccountId, if
            // the bank's NotAllowedForPts setting parses as true, the net is rounded up to a whole
            // unit. For example, 99.20 becomes 100. Values that are missing or cannot be parsed
            // leave the net unchanged.
            if (AllowAnonymous && transactionMerchant.IsMoMoPay && transactionMerchant.MomoPayAccountId.HasValue)
            {
                if (bool.TryParse(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.NotAllowedForPts, transactionMerchant.BankId), out bool isNotAllowedForMomo) && isNotAllowedForMomo)
                {
                    net = Math.Ceiling(net.GetValueOrDefault());
                }
            }

            var validate = balance.ShadowBalanceSuccess(new ValidateShadowBalanceReq()
            {
                CurrentMerchant = transactionMerchant,
                FeeAmount = requestParameter.FeeAmount,
                TxnAmount = GetTransactionAmount(responseParameter, requestParameter),
                TrxnId = braroNiaRefNo,
                TerminalId = requestParameter.CardAcceptorTerminalID,
                TxnTypeId = TxnTypeId.GetValueOrDefault(),
                TipAmount = requestParameter.TipAmount,
                OriginalTxnAmount = originalTrxn == null ? 0m : originalTrxn.Amount + originalTrxn.TipAmount.GetValueOrDefault() + originalTrxn.FeeAmount.GetValueOrDefault(),
                MDRValue = mdrValue,
                NetAmount = net,
                Transaction = currentTransaction,
                CurrencyId = Convert.ToInt32(requestParameter.CurrencyCodeTrxn),
                MomoPayOrderTotalDeliveryAmount = requestParameter.MomoPayOrderTotalDeliveryAmount,
                MomoPayCommissionAmount = !string.IsNullOrWhiteSpace(requestParameter.MomoPayCommissionAmount) ? decimal.Parse(requestParameter.MomoPayCommissionAmount) : decimal.Zero
            });

            isShadowUpdated = validate.IsShadowUpdated;
        }

        /// <summary>
        /// Returns false for message types MT0500, MT0800 and MT0320, which this check excludes
        /// from shadow-balance handling. Every other type, including a blank one, returns true.
        /// </summary>
        private bool CheckTxnTypeForShadowBalance(ExecuteTransactionReq requestParameter)
        {
            if (!string.IsNullOrWhiteSpace(requestParameter.MessageTypeID))
            {
                if (requestParameter.MessageTypeID == MessageTypeConstants.MT0500 ||
                    requestParameter.MessageTypeID == MessageTypeConstants.MT0800 ||
                    requestParameter.MessageTypeID == MessageTypeConstants.MT0320)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Fills in the bank name and ID, when the bank is found, plus the receipt token, then
        /// queues ComposeSMS as a background job.
        /// </summary>
        private void SendSMS(long? bankId, SMSModel smsContent, string receiptToken, BankNotificationModel bankNotificationModel = null)
        {
            var bankObj = MWServer.Instance.BankFactory.GetBank(bankId);
            if (bankObj != null)
            {
                smsContent.BankName = bankObj.Name;
                smsContent.BankId = bankId;
            }
            smsContent.ReceiptToken = receiptToken;

            // The Hangfire job runs after this request has returned, using the argument values
            // captured when it was queued, including the current decimalFraction.
            BackgroundJob.Enqueue(() => ComposeSMS(smsContent, bankNotificationModel, decimalFraction));
        }

        /// <summary>
        /// Compose sms base on template from DB,send it to the dest mobile.
        /// </summary>
        /// <param name="smsContent">Template and values to fill in.</param>
        /// <param name="bankNotificationModel">Bank notification settings for sending.</param>
        /// <param name="decimalFraction">Number of decimals of the amount.</param>
        public void ComposeSMS(SMSModel smsContent, BankNotificationModel bankNotificationModel, int decimalFraction)
        {
            // Builds the SMS text from the template by replacing each placeholder constant in
            // turn, then sends it. A blank template sends nothing.
            try
            {
                string smsMessage = smsContent.TransactionSMSTemplate;

                if (!string.IsNullOrWhiteSpace(smsMessage))
                {
                    // A missing PAN becomes empty. A PAN longer than four characters is cut to its
                    // last four, so only those appear in the message.
                    smsContent.PAN = string.IsNullOrWhiteSpace(smsContent.PAN) ? string.Empty : smsContent.PAN;

                    if (smsContent.PAN.Length > 4)
                    {
                        smsContent.PAN = smsContent.PAN.Substring(smsContent.PAN.Length - 4);
                    }

                    smsMessage = smsMessage.Replace(MiGSConstants.CRD, smsContent.PAN);

                    smsContent.Curr = string.IsNullOrWhiteSpace(smsContent.Curr) ? string.Empty : smsContent.Curr;

                    smsMessage = smsMessage.Replace(MiGSConstants.CUR, smsContent.Curr);

                    // The amount is converted out of its minor unit with decimalFraction and then
                    // shown with that many decimals. For example, decimalFraction 2 gives format
                    // "N2", which renders 1234.5 as "1,234.50" under a culture with comma
                    // grouping.
                    string format = "N" + decimalFraction.ToString();
                    var tempAmount = Convert.ToDecimal(smsContent.Amount);
                    smsContent.Amount = string.Format("{0:" + format + "}", AmountConverter.ConvertFromPiaster(tempAmount, decimalFraction));

                    smsMessage = smsMessage.Replace(MiGSConstants.AMT, smsContent.Amount);
                    smsContent.MerchantName = string.IsNullOrWhiteSpace(smsContent.MerchantName) ? string.Empty : smsContent.MerchantName;

                    smsMessage = smsMessage.Replace(MiGSConstants.MN, smsContent.MerchantName);
                    smsContent.MerchantID = string.IsNullOrWhiteSpace(smsContent.MerchantID) ? string.Empty : smsContent.MerchantID;

                    smsMessage = smsMessage.Replace(MiGSConstants.MID, smsContent.MerchantID);
                    smsContent.ReferenceNumber = string.IsNullOrWhiteSpace(smsContent.ReferenceNumber) ? string.Empty : smsContent.ReferenceNumber;

                    smsMessage = smsMessage.Replace(MiGSConstants.RN, smsContent.ReferenceNumber);
                    smsContent.BankName = string.IsNullOrWhiteSpace(smsContent.BankName) ? string.Empty : smsContent.BankName;

                    smsMessage = smsMessage.Replace(MiGSConstants.BN, smsContent.BankName);

                    // The time is stamped when the job runs, not when the transaction happened.
                    // The pattern writes hour and minute without zero padding.
                    smsMessage = smsMessage.Replace(MiGSConstants.DT, DateTime.Now.ToString("H:m d-M-yyyy"));

                    string receiptURL = string.Empty;

                    // A receipt link is built only when the template has the link placeholder and
                    // a receipt token exists. Otherwise the placeholder is replaced with an empty
                    // string below.
                    if (smsMessage.Contains(MiGSConstants.RL) && !string.IsNullOrWhiteSpace(smsContent.ReceiptToken))
                    {
                        string root = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.BraroNiaRoot);

                        var receiptLongURL = string.Format(MwServerConstants.ReceiptLongURLFormat,
                            root,
                            smsContent.ReceiptToken);

                        var receiptShortURL = UrlShortenerManager.GetShortUrl(receiptLongURL);

                        // The short URL is used when the shortener returns one; otherwise the long
                        // URL goes into the message.
                        if (!string.IsNullOrWhiteSpace(receiptShortURL))
                        {
                            receiptURL = string.Format(MwServerConstants.ReceiptShortURLFormat,
                                root,
                                receiptShortURL);
                        }
                        else
                        {
                            receiptURL = receiptLongURL;
                        }
                    }

                    smsMessage = smsMessage.Replace(MiGSConstants.RL, receiptURL);

                    // The same text is passed as both message arguments, together with the
                    // communication log and bank so the send can be tracked.
                    SOLRANEXOperationBase<T, R>.SendSms(smsContent.toMobileNumber, smsMessage, smsMessage, smsContent.CommunicationLogId, smsContent.BankId, bankNotificationModel);
                }
            }
            catch (Exception expWhole)
            {
                // Errors are logged and rethrown so the background job is reported as failed.
                LogManager.LogException(expWhole);
                throw expWhole;
            }

        }

        /// <summary>
        /// When tokenization is enabled, sends the card data to the tokenization service and stores
        /// the returned token against the transaction.
        /// </summary>
        private void SaveTokenInfo(T requestParameter, long braroNiaRefNo)
        {
            try
            {
                if (SysConfigurationManager.GetConfParamBool(ConfParameterConstants.TokenizationEnabled))
                {
                    var tokenReq = new CreatePaymentTokenReq();

                    Dictionary<string, string> keyValuePairs = new Dictionary<string, string>
                    {
                        {MwServerConstants.MessageTypeID, requestParameter.MessageTypeID},
                        {MwServerConstants.DateTimeLocalTrxn  , requestParameter.DateTimeLocalTrxn}
                    };

                    // The secure hash covers only the message type and local date-time, keyed with
                    // the tokenization secret.
                    string secData = ComposeData(keyValuePairs);
                    string secureHash = string.Empty;
                    try
                    {
                        secureHash = SecureHash.GenerateSecureHash(secData, MwServerConstants.TokenizationSecretKey);
                    }
                    catch (Exception ex)
                    {
                        // A hash failure is recorded and then replaced by a system exception,
                        // which the outer catch also records.
                        ListExceptionDetails.Add(new ExceptionDetails(ex, null));
                        throw new SOLRANEXSystemException(MwServerConstants.SecureHashError);
                    }

                    tokenReq.CardHolderName = requestParameter.CardHolderName;
                    // plainCardNo is instance state holding the card number, which must already be
                    // set before this method runs.
                    tokenReq.CardNumber = plainCardNo;
                    tokenReq.CVV = requestParameter.cvv2;
                    tokenReq.ExpDate = requestParameter.DateExpiration;
                    tokenReq.SecureHash = secureHash;
                    tokenReq.PaymentMethod = (int)PaymentMethod.Card;
                    tokenReq.MessageTypeID = requestParameter.MessageTypeID;
                    tokenReq.DateTimeLocalTrxn = requestParameter.DateTimeLocalTrxn;
                    tokenReq.Track2Data = requestParameter.Track2Data;
                    tokenReq.ICCardSystemRelatedData = requestParameter.ICCardSystemRelatedData;
                    tokenReq.PinBlock = requestParameter.PinBlock;

                    var tokenRes = TokenizationCommunicator.Instance.SendRequest<CreatePaymentTokenRes>(tokenReq, TokenizationCommunicatorActions.Create, RequestLanguage);

                    // A missing or unsuccessful response is turned into a connection error. The
                    // outer catch records it, so a tokenization failure never fails the
                    // transaction itself.
                    if (tokenRes == null || tokenRes.Success != SuccessEnum.Success)
                    {
                        throw new SOLRANEXBusinessException(MwServerConstants.ServerConnectionError);
                    }

                    if (tokenRes.Success == SuccessEnum.Success && !string.IsNullOrWhiteSpace(tokenRes.TokenPostFix))
                    {
                        // A token row is written only when the response carries a non-blank
                        // TokenPostFix; it is keyed by braroNiaRefNo.
                        TransactionsTokenDBHelper.SaveTransactionsToken(new TransactionsToken
                        {
                            OriginalTrxnId = braroNiaRefNo,
                            Token = tokenRes.TokenPostFix,
                            CreateDate = DateTime.Now
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure in this method ends up in ListExceptionDetails and is not
                // rethrown.
                ListExceptionDetails.Add(new ExceptionDetails(ex, null));
            }
        }

        /// <summary>
        /// Asks the tokenization service for the card data behind the given tokens. It returns an
        /// empty list, never null, when the response or its list is missing.
        /// </summary>
        private List<CardTokens> FetchTokenData(List<string> tokens)
        {
            var tokenReq = new GetPaymentTokenReq();

            // The current local time, in yyMMddHHmmss form, is both hashed and sent as
            // DateTimeLocalTrxn, so the two values match.
            string stime = DateTime.Now.ToString("yyMMddHHmmss");

            Dictionary<string, string> keyValuePairs = new Dictionary<string, string>
            {
                {MwServerConstants.MessageTypeID, MiGSConstants.MTID},
                {MwServerConstants.DateTimeLocalTrxn  , stime}
            };

            string secData = ComposeData(keyValuePairs);
            string secureHash = string.Empty;
            try
            {
                secureHash = SecureHash.GenerateSecureHash(secData, MwServerConstants.TokenizationSecretKey);
            }
            catch (Exception)
            {
                // Unlike SaveTokenInfo, a hash failure here reaches the caller as a system
                // exception.
                throw new SOLRANEXSystemException(MwServerConstants.RequestError);
            }

            tokenReq.SecureHash = secureHash;
            tokenReq.Tokens = tokens;
            tokenReq.MessageTypeID = MiGSConstants.MTID;
            tokenReq.DateTimeLocalTrxn = stime;

            var tokenRes = TokenizationCommunicator.Instance.SendRequest<GetPaymentTokenRes>(tokenReq, TokenizationCommunicatorActions.GetSingle, RequestLanguage);
            if (tokenRes != null && tokenRes.PaymentTokenList != null)
            {
                return tokenRes.PaymentTokenList;
            }
            else
            {
                return new List<CardTokens>();
            }
        }

        // update trans with DCC host id
        private static void UpdateHostIdFromDCCHostId(ExecuteTransactionReq transaction, long? bankId)
        {
            // When the bank has a DCCHostId setting, it replaces the request's HostID. A
            // non-numeric value makes Convert.ToInt32 throw, and an empty value leaves HostID
            // unchanged.
            string confVal = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.DCCHostId, bankId);
            if (!string.IsNullOrEmpty(confVal))
            {
                transaction.HostID = Convert.ToInt32(confVal);
            }
        }

        // update hostid if request asking for a different host from original trans
        private void UpdateHostIdByOriginalTrxn(T transaction, BankConfiguration bankConfg)
        {
            // Runs only for requests that reference an earlier transaction, outside auto-batch
            // processing, and with a bank configuration available.
            if (!string.IsNullOrWhiteSpace(transaction.TransactionNo)
                && !isAutoBatch && bankConfg != null)
            {
                if (transaction.ProcessingCode == ProcessingCodeConstants.PC200000 ||
                    transaction.ProcessingCode == ProcessingCodeConstants.PC020000 ||
                    transaction.ProcessingCode == ProcessingCodeConstants.PC220000 ||
                    transaction.ProcessingCode == ProcessingCodeConstants.PC200300)
                {
                    // The original is looked up by RRN on this terminal first, then by external
                    // receipt number. The result stays in originalTrxn, which the shadow-balance
                    // methods read.
                    originalTrxn = TransactionDBHelper.GetTransactionByRRN(transaction.TransactionNo, transactionTerminal.TerminalId);
                    if (originalTrxn == null)
                    {
                        originalTrxn = TransactionDBHelper.GetTransactionByExternalReceiptNumber(transaction.TransactionNo, null, transactionTerminal.TerminalId);
                    }

                    if (originalTrxn != null && originalTrxn.HostRefId > 0)
                    {
                        // SingleOrDefault throws if two hosts share the same HostRefId.
                        var host = MWServer.Instance.HostsFactory.HostsList.SingleOrDefault(x => x.HostRefId == originalTrxn.HostRefId);
                        if (host != null)
                        {
                            // The request follows the original's host only if the bank
                            // configuration allows that host. Otherwise the request is rejected,
                            // rather than routed to a different host from the original.
                            if (ValidateHostWithBankConfg(host.HostID, transaction.IsWebRequest, bankConfg, transactionMerchant, false))
                            {
                                transaction.HostID = host.HostID;
                            }
                            else
                            {
                                throw new SOLRANEXBusinessException(MwServerConstants.HostNotEnabledBankError);
                            }
                        }
                    }
                }
            }
        }
    }
}
