/*
 * Holds the per-request state of the generic transaction operation and the helpers that prepare or
 * forward data for particular host formats. Other parts of the class set the merchant, terminal,
 * channel, transaction type and original transaction, and the helpers here read them. The
 * FillDataFor* methods stamp a message type, an acquirer terminal id, a fixed-width merchant name
 * and location string and bank codes onto the outgoing request. FillCyberSourceConfigurations
 * chooses an operation kind and then builds credentials, and the tokenization calls copy returned
 * ids into the response. The fill and notification helpers dereference transactionMerchant and
 * transactionTerminal, so both must be loaded before they run.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.IntegrationMessages.BankNotificationManagement;
using Common.Message.CubeMessages;
using Common.Message.Framework.core;
using Common.Message.IntegrationMessages.BraroniaTokenization;
using Common.Message.NPGMessages;
using Framework.Manager;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Adapters;
using SOLRANEX.DBHelper;
using SOLRANEX.EntityDBHelper;
using SOLRANEX.Security;
using SOLRANEX.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Message.IntegrationMessages.Tokenization;
using Merchant = Common.DbPropertyLayer.Merchant;
using Terminal = Common.DbPropertyLayer.Terminal;

namespace Framework.Core
{
    /// <summary>
    /// Execute all the operations relevant to the Transactions execution module 
    /// </summary>
    public partial class ExecuteTransaction<T, R> : CubeOperationBase<T, R>
where T : ExecuteTransactionReq, new()
where R : ExecuteTransactionRes, new()
    {
        /// <summary>
        /// Number of decimal places CallRefundSaleForNPG passes to
        /// AmountConverter.ConvertFromPiaster when it turns the request's amount string into a
        /// decimal.
        /// </summary>
        private int decimalFraction;
        /// <summary>
        /// Communication log id for this request. It goes to ValidateRequiredFields and is carried
        /// into the refund request as CurrentCommunicationLog.
        /// </summary>
        private long currCommunicationLog;
        /// <summary>
        /// Result of ValidateRequest. It is false both when validation reports failure and when
        /// validation throws.
        /// </summary>
        private bool isRequestValid;
        /// <summary>
        /// The helpers below take a bankId parameter, which hides this field inside them.
        /// </summary>
        private long? bankId;
        private Exception validationEx;
        /// <summary>
        /// Merchant for the current transaction. The fill, tokenization and notification helpers
        /// read it, mostly without null checks.
        /// </summary>
        private Merchant transactionMerchant;
        private bool isAutoBatch;
        private Terminal transactionTerminal;
        private TerminalMerchantBatch transactionBatch;
        private SettlementTotals settlementTotals;
        private string orderKey;
        private string invoiceReference1;
        private string invoiceReference2;
        private string invoiceReference3;
        private string InvoiceNumber;
        private string ExtraInformation;
        private bool isShadowUpdated;
        /// <summary>
        /// SendTransactionBankNotification takes a parameter of the same name, which hides this
        /// field there.
        /// </summary>
        private long braroNiaRefNo;
        /// <summary>
        /// Transaction type compared with TransactionType values when choosing a CyberSource
        /// operation and when mapping the notification Action. While it is null,
        /// FillCyberSourceConfigurations chooses no operation.
        /// </summary>
        private int? TxnTypeId;
        private EntryMode? TxnEntryMode;

        /// <summary>
        /// Loads TokenizationAccount only when the merchant is tokenized and has an account id.
        /// Otherwise the property keeps its current value. Both tokenization calls read
        /// TokenizationAccount.ApiKey, so they need this step first.
        /// </summary>
        private void SetTokenizationAccount()
        {
            if (transactionMerchant.IsTokenized)
            {
                if (transactionMerchant.TokenizationAccountId.HasValue)
                {
                    TokenizationAccount = TokenizationAccountDBHelper.GetTokenizationAccount(transactionMerchant.TokenizationAccountId.Value);
                }
            }
        }
        /// <summary>
        /// Original transaction for follow-up operations. FillCyberSourceConfigurations loads it on
        /// first need, and it is then reused for the rest of the request.
        /// </summary>
        private Transaction originalTrxn;
        private bool isMustReversal;
        private string MPGSOrderId;
        private string MPGSTrxnId;

        private string StanForAutoBatch;
        /// <summary>
        /// Replaced by the transaction that the NPG refund operation returns, when it returns one.
        /// </summary>
        private Transaction currentTransaction;

        /// <summary>
        /// Registers a new customer and card in one call. The card number comes from plainCardNo,
        /// and the cardholder name fills both the customer and cardholder fields. The card is
        /// marked default and sent without verification. On success the response gets the customer
        /// id and token; otherwise an exception carries the service's message, or a generic read
        /// error when the response is null.
        /// </summary>
        private void CallBraroNiaTokenCreateCustomerWithCard(T requestParameter, R responseParameter)
        {
            RegisterCustomerWithCardTokenReq registerCustomerWithCardTokenReq = new RegisterCustomerWithCardTokenReq()
            {
                CardHolderName = requestParameter.CardHolderName,
                CardNumber = plainCardNo,
                CustomerEmail = requestParameter.email,
                CustomerName = requestParameter.CardHolderName,
                CVC = requestParameter.cvv2,
                ExpDate = requestParameter.DateExpiration,
                IsDefault = true,
                PaymentMethod = BraroNiaTokenPaymentMethod.Card,
                Verify = false,
                CardAliasName = requestParameter.TokenCardAliasName
            };

            // The service key comes from TokenizationAccount, so SetTokenizationAccount must have
            // loaded an account first.
            var responseMessage = (RegisterCustomerWithCardTokenRes)BraroniaTokenizationCommunicator.Instance.
    SendRequest<RegisterCustomerWithCardTokenRes>(registerCustomerWithCardTokenReq, 
    BraroniaTokenizationCommunicatorControllers.CustomerTokenization, BraroniaTokenizationCommunicatorActions.RegisterCustomerWithCardToken, RequestLanguage
    , TokenizationAccount.ApiKey);

            // Comparing with true sends a null response and an unsuccessful one down the same
            // throwing branch.
            if (responseMessage?.Success == true)
            {
                responseParameter.TokenCustomerId = responseMessage.CustomerId;

                responseParameter.TokenCard = responseMessage.Token;
            }
            else
            {
                throw new SOLRANEXException(responseMessage?.Message ?? MwServerConstants.ErrorInReadingMessageFromServer);
            }
        }

        /// <summary>
        /// Adds a card token to a customer that already exists, using the customer id from the
        /// request. The card is again marked default and sent without verification.
        /// </summary>
        private void CallBraroNiaTokenCreateCard(T requestParameter, R responseParameter)
        {

            CreateTokenReq request = new CreateTokenReq()
            {
                CustomerId = requestParameter.TokenCustomerId,
                CardHolderName = requestParameter.CardHolderName,
                CardNumber = plainCardNo,
                CVC = requestParameter.cvv2,
                ExpDate = requestParameter.DateExpiration,
                IsDefault = true,
                PaymentMethod = BraroNiaTokenPaymentMethod.Card,
                Verify = false,
                CardAliasName = requestParameter.TokenCardAliasName
            };

            var responseMessage = (CreateTokenRes)BraroniaTokenizationCommunicator.Instance.
    SendRequest<CreateTokenRes>(request, BraroniaTokenizationCommunicatorControllers.CardTokenization,
     BraroniaTokenizationCommunicatorActions.CreateCardToken, RequestLanguage , TokenizationAccount.ApiKey);
            if (responseMessage?.Success == true)
            {

                // The customer id is echoed from the request; only the token is read from this
                // response.
                responseParameter.TokenCustomerId = requestParameter.TokenCustomerId;

                responseParameter.TokenCard = responseMessage.Token;
            }
            else
            {
                throw new SOLRANEXException(responseMessage?.Message ?? MwServerConstants.ErrorInReadingMessageFromServer);
            }
        }


        /// <summary>
        /// Sends a notification only when the bank has a configuration, its
        /// HostRefIdForNotification is positive, and a host with that ref id uses the
        /// BankNotification format. If any of these is missing it returns without sending or
        /// throwing. A null bankId is looked up as 0.
        /// </summary>
        private void SendTransactionBankNotification(Transaction transaction, long? bankId, DateTime? transactionDateTime, long braroNiaRefNo)
        {
            var bankConfig = CacheManager.Instance.GetBankConfiguration(bankId.GetValueOrDefault());
            if (bankConfig != null)
            {
                if ((bankConfig.HostRefIdForNotification ?? 0) > 0)
                {
                    var hostSender = MWServer.Instance.HostsFactory.HostsList.
                        FirstOrDefault(s => s.HostRefId == bankConfig.HostRefIdForNotification.Value);
                    if (hostSender != null && hostSender.MessageFormat == MessageFormat.BankNotification)
                    {
                        SharedReq additionalData = new SharedReq()
                        {
                            TranCode = ((int)TransactionCode.PayTransactionNotification).ToString(),
                            MerchantName = transactionMerchant.MerchantName,
                            MerchantId = transactionMerchant.MerchantId.ToString("0"),
                            TerminalId = transactionTerminal.TerminalId.ToString("0"),
                            Action = TransactionTypeUtility.MapToBankNotificationTransactionType(TxnTypeId),
                            ExternalReceiptNo = transaction.ExternalReceiptNo,
                            TransactionAmount = ((transaction.Amount ?? 0) + (transaction.FeeAmount ?? 0) + (transaction.TipAmount ?? 0)).ToString("0"),
                            CardHolderName = transaction.CardHolderName,
                            MaskCard = maskedCardNo,
                            TransactionId = braroNiaRefNo.ToString(),
                            TransactionDateTime = transactionDateTime?.ToString("dd-MM-yyyy HH:mm:ss"),
                        };

                        // The adapter is chosen by the notification host's message type and
                        // format.
                        MessagesAdapter messageAdapter = MessagesAdapter.CreateAdapter(hostSender.MessageType, hostSender.MessageFormat);
                        messageAdapter.AdditionalData = additionalData;
                        // A fresh, empty ExecuteTransactionReq is passed here, so the
                        // notification's content reaches the adapter through the AdditionalData
                        // set just above.
                        var msgSenderRequest = messageAdapter.ConvertToExternalRequest(new ExecuteTransactionReq(), hostSender.MessageFormat);
                        // The null-conditional reads yield a null value instead of throwing when
                        // the merchant or terminal is missing.
                        HBLConfigurations additional = new HBLConfigurations()
                        {
                            MerchantRefId = transactionMerchant?.MerchantRefId.ToString(),
                            TerminalNodeId = transactionTerminal?.NodeId.ToString()
                        };
                        hostSender.SendMessage(msgSenderRequest, additional);
                    }
                }
            }
        }
        /// <summary>
        /// Prepares the request for an AFS-format host: message type by processing code, acquirer
        /// terminal, business code and a 40-character merchant name and location block. Only the
        /// non-PC020000 branch replaces SystemTraceNr, so for PC020000 the incoming trace number is
        /// kept.
        /// </summary>
        private void FillDataForAFS(ExecuteTransactionReq transaction, long? bankId )
        {
            if (transaction.ProcessingCode == ProcessingCodeConstants.PC020000)
            {
                transaction.MessageTypeID = MessageTypeConstants.MT1400.ToString();
            }
            else
            {
                transaction.MessageTypeID = MessageTypeConstants.MT1200.ToString();
                // Next(0, 1000000) gives 0 to 999999, and D6 zero-pads the number, so 4217 becomes
                // "004217".
                transaction.SystemTraceNr = random.Next(0, 1000000).ToString("D6");
            }
            // Uses the terminal's own acquirer id when it has text, otherwise the numeric
            // TerminalId without decimals.
            transaction.AcquirerTerminalId = !string.IsNullOrWhiteSpace(transactionTerminal.AcquirerTerminalId) ? transactionTerminal.AcquirerTerminalId : transactionTerminal.TerminalId.ToString("0");
            // Null when the merchant has no category code, whereas MerchantType below falls back
            // to "0".
            transaction.CardAcceptorBusinessCode = transactionMerchant.CategoryCodeId.HasValue ? transactionMerchant.CategoryCodeId.ToString() : null;
            string stateName = string.Empty;
            string countryIso = string.Empty;
            if (transactionMerchant.StateId.HasValue)
            {
                // If the state id has no match in the cached list, the state name stays an empty
                // string. The country lookup below works the same way.
                var state = CacheManager.Instance.StateList.FirstOrDefault(s => s.Id == transactionMerchant.StateId.Value);
                if (state != null)
                {
                    stateName = state.Name;
                }
            }
            if (transactionMerchant.CountryId.HasValue)
            {
                var country = CacheManager.Instance.CountryList.FirstOrDefault(s => s.Id == transactionMerchant.CountryId.Value);
                if (country != null)
                {
                    countryIso = country.Iso;
                }
            }
            // The segments are padded to widths 22, 13, 3 and 2, a total of 40 characters. The
            // state name fills the 13-wide slot, the 3-wide slot is blank, and the country ISO
            // code comes last.
            string savedName = string.Format("{0}{1}{2}{3}",
                Convert.ToString(transactionMerchant.MerchantName).PadRightExact(22,' '),
                Convert.ToString(stateName).PadRightExact(13,' '),//city==>as AFS
                string.Empty.PadRightExact(3,' '),
                Convert.ToString(countryIso).PadRightExact(2,' '));
            transaction.MerchantName = savedName;
            transaction.AcquiringInstID = transactionMerchant.AcquirerId;
            transaction.MerchantType = transactionMerchant.CategoryCodeId.GetValueOrDefault().ToString();
            // Falls back to "0" when the merchant has no bank.
            transaction.BankId = transactionMerchant.BankId.GetValueOrDefault().ToString();
        }
        /// <summary>
        /// Runs an online refund through the RefundSaleNPG operation against originalTrxn.
        /// decimal.Parse throws on a non-numeric amount string. A null result raises a connection
        /// error, and an unsuccessful one raises its first error, which is null if the list is
        /// empty. It returns the new transaction's receipt token when one comes back, otherwise the
        /// token it was given.
        /// </summary>
        private string CallRefundSaleForNPG(ExecuteTransactionReq transaction, string receiptToken)
        {
            RefundSaleNPGReq refundSaleNPGReq = new RefundSaleNPGReq()
            {
                Amount = AmountConverter.ConvertFromPiaster(decimal.Parse(transaction.AmountTrxn), decimalFraction),
                CVV = transaction.cvv2,
                DateExpiration = transaction.DateExpiration,
                ICCardSystemRelatedData = transaction.ICCardSystemRelatedData,
                PinBlock = transaction.PinBlock,
                Track2Data = transaction.Track2Data,
                PAN = transaction.PAN,
                Transaction = originalTrxn,
                RefundTransactionDetails = new RefundTransactionDetails
                {
                    RefundReason = transaction.RefundReason,
                    RefundSource = (int)RefundSource.OnlineRefund
                },
                CurrentCommunicationLog = currCommunicationLog
            };

            RefundSaleNPG refundNPG = new RefundSaleNPG();
            // The nested operation is run with AllowAnonymous set, so it is called without its own
            // caller identity.
            refundNPG.AllowAnonymous = true;
            var trxRefundRes = refundNPG.ExecuteOperation(refundSaleNPGReq);
            if (trxRefundRes == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.ServerConnectionError);
            }
            if (trxRefundRes.Success != Framework.Definitions.SuccessEnum.Successful)
            {
                throw new SOLRANEXBusinessException(trxRefundRes.Errors.FirstOrDefault());
            }
            // In Case Auth And Capture message is Seperated need to get the created transaction
            if (trxRefundRes.Transaction != null)
            {
                receiptToken = trxRefundRes.Transaction.ReceiptToken;
                // Later steps of the request then use the transaction created by the refund
                // operation.
                currentTransaction = trxRefundRes.Transaction;
            }
            return receiptToken;
        }
        /// <summary>
        /// Prepares the request for an NPG-format host. Unlike the AFS version, it always uses
        /// MT1200 and always draws a new trace number, whatever the processing code.
        /// </summary>
        private void FillDataForNPG(ExecuteTransactionReq transaction, long? bankId)
        {

            transaction.MessageTypeID = MessageTypeConstants.MT1200.ToString();
            transaction.AcquirerTerminalId = !string.IsNullOrWhiteSpace(transactionTerminal.AcquirerTerminalId) ? transactionTerminal.AcquirerTerminalId : transactionTerminal.TerminalId.ToString("0");
            transaction.CardAcceptorBusinessCode = transactionMerchant.CategoryCodeId.HasValue ? transactionMerchant.CategoryCodeId.ToString() : null;
            transaction.SystemTraceNr = random.Next(0, 1000000).ToString("D6");
            string stateName = string.Empty;
            string countryIso = string.Empty;
            if (transactionMerchant.StateId.HasValue)
            {
                var state = CacheManager.Instance.StateList.FirstOrDefault(s => s.Id == transactionMerchant.StateId.Value);
                if (state != null)
                {
                    stateName = state.Name;
                }
            }
            if (transactionMerchant.CountryId.HasValue)
            {
                var country = CacheManager.Instance.CountryList.FirstOrDefault(s => s.Id == transactionMerchant.CountryId.Value);
                if (country != null)
                {
                    countryIso = country.Iso;
                }
            }
            // Here the widths are 25, 13 and 2, still 40 characters, but with no blank filler
            // before the country code.
            string savedName = string.Format("{0}{1}{2}",
                Convert.ToString(transactionMerchant.MerchantName).PadRightExact(25, ' '),
                Convert.ToString(stateName).PadRightExact(13, ' '),//city==>as AFS
                Convert.ToString(countryIso).PadRightExact(2, ' '));
            transaction.MerchantName = savedName;
            transaction.AcquiringInstID = transactionMerchant.AcquirerId;
            transaction.MerchantType = transactionMerchant.CategoryCodeId.GetValueOrDefault().ToString();
            transaction.BankId = transactionMerchant.BankId.GetValueOrDefault().ToString();
            var bankConfiguration = CacheManager.Instance.GetBankConfiguration(bankId.GetValueOrDefault());
            if (bankConfiguration != null)
            {
                // The acquirer code is set only when the bank has a configuration; otherwise
                // NPGAcquirerCode keeps its previous value.
                transaction.NPGAcquirerCode = bankConfiguration.NPGECommerceAcquirerCode;
            }
        }
        /// <summary>
        /// Builds host settings for the given operation kind. If the merchant channel lists any
        /// CyberSource accounts, the one whose HostRefId matches supplies the credentials, and a
        /// missing match throws HostNotEnabledBankError. An empty list returns settings with no
        /// credentials. merchantChannel and its account list must not be null.
        /// </summary>
        public CybersourceConfigurations GetCyberSourceObj(ExecuteTransactionReq request, CyberSourceConstants.TrasnactionType TxnTypeId, string tranactionNo, int hostRefId)
        {
            CybersourceConfigurations cybersourceConfig = new CybersourceConfigurations();
            if (merchantChannel.CyberSourceAccountId.Any())
            {
                var cyberSourceAccount = merchantChannel.CyberSourceAccountId.FirstOrDefault(s => s.HostRefId == hostRefId);
                if (cyberSourceAccount != null)
                {
                    // The stored merchant id, key id and secret key are decrypted before they are
                    // placed in the configuration.
                    cybersourceConfig.CyberMerchantId = RC4DataEncryption.DecryptData(cyberSourceAccount.MerchantId);
                    cybersourceConfig.CyberSourceKeyId = RC4DataEncryption.DecryptData(cyberSourceAccount.KeyId);
                    cybersourceConfig.CyberSourceSecretKey = RC4DataEncryption.DecryptData(cyberSourceAccount.SecretKey);
                    cybersourceConfig.ThirdPartyCertificationNumber = cyberSourceAccount.ThirdPartyCertificationNumber;
                }
                else
                {
                    throw new SOLRANEXBusinessException(MwServerConstants.HostNotEnabledBankError);
                }
            }

            cybersourceConfig.IsWebRequest = request.IsWebRequest;
            cybersourceConfig.POSEntryMode = request.POSEntryMode;
            cybersourceConfig.TxnTypeId = TxnTypeId;
            cybersourceConfig.TranactionNo = tranactionNo;

            return cybersourceConfig;
        }
        private int batchId;
        private FetchMerchantChannelRes merchantChannel;

        /// <summary>
        /// Maps the transaction type, original transaction and processing code to an operation
        /// kind, returning the input value when no rule matches. For PC020000 against an original
        /// refund it also rewrites the request's ProcessingCode to PC200300. Rule order matters: a
        /// Purchase or cybersourceauth type is decided before the original transaction is examined.
        /// </summary>
        public CyberSourceConstants.TrasnactionType? FillCyberSourceTxnId(ExecuteTransactionReq transaction,
            CyberSourceConstants.TrasnactionType? CyberSourceTxnId)
        {

            // && binds tighter than ||, so any Purchase maps to Auth, while a Refund maps to Auth
            // only when there is no original transaction.
            if (TxnTypeId == (int)TransactionType.Purchase ||
                TxnTypeId == (int)TransactionType.Refund && originalTrxn == null)

                CyberSourceTxnId = CyberSourceConstants.TrasnactionType.Auth;

            else if (TxnTypeId == (int)TransactionType.cybersourceauth)
                CyberSourceTxnId = CyberSourceConstants.TrasnactionType.StandAloneAuth;
            else if (originalTrxn != null)
            {
                if (transaction.ProcessingCode == ProcessingCodeConstants.PC200000)
                {
                    if (originalTrxn.TxnTypeId == (int)TransactionType.cybersourceauth)
                    {
                        CyberSourceTxnId = CyberSourceConstants.TrasnactionType.StandAloneAuthReversall;
                    }
                    else if (originalTrxn.TxnTypeId == (int)TransactionType.Purchase)
                    {
                        CyberSourceTxnId = CyberSourceConstants.TrasnactionType.Sale;
                    }
                }
                else if (transaction.ProcessingCode == ProcessingCodeConstants.PC020000)
                {
                    if (originalTrxn.TxnTypeId == (int)TransactionType.Refund)
                    {
                        // The rewritten processing code stays on the request for every later step.
                        transaction.ProcessingCode = ProcessingCodeConstants.PC200300;
                        CyberSourceTxnId = CyberSourceConstants.TrasnactionType.Reversal;
                    }
                    else if (originalTrxn.TxnTypeId == (int)TransactionType.cybersourceauth)
                    {
                        CyberSourceTxnId = CyberSourceConstants.TrasnactionType.AuthReversal;
                    }
                    else if (originalTrxn.TxnTypeId == (int)TransactionType.Purchase)
                    {
                        CyberSourceTxnId = CyberSourceConstants.TrasnactionType.Reversal;
                    }
                }
                else if (transaction.ProcessingCode == ProcessingCodeConstants.PC220000)
                {
                    // Under PC220000 only an original PreAuth matches; any other original type
                    // leaves the input value unchanged.
                    if (originalTrxn.TxnTypeId == (int)TransactionType.PreAuth)
                    {
                        CyberSourceTxnId = CyberSourceConstants.TrasnactionType.PreAuthCompletion;
                    }
                }
                else if (transaction.ProcessingCode == ProcessingCodeConstants.PC200300)
                {
                    CyberSourceTxnId = CyberSourceConstants.TrasnactionType.Reversal;
                }
            }
            return CyberSourceTxnId;
        }

        /// <summary>
        /// Loads the original transaction once, when it is not yet set and OriginalTransactionId is
        /// positive. An operation kind is chosen only when TxnTypeId is set. If none is chosen, the
        /// passed-in configuration is returned untouched; otherwise the adapter is told the kind
        /// and a new configuration replaces it.
        /// </summary>
        public CybersourceConfigurations FillCyberSourceConfigurations(ExecuteTransactionReq transaction,
            HostsCommunicatorWithVariables dstHost, MessagesAdapter adapt, CybersourceConfigurations cybersourceConfigurations)
        {
            CyberSourceConstants.TrasnactionType? CyberSourceTxnId = null;
            if (originalTrxn == null && transaction.OriginalTransactionId > 0)
            {
                originalTrxn = TransactionDBHelper.GetTransaction(transaction.OriginalTransactionId);
            }
            if (TxnTypeId != null)
            {
                CyberSourceTxnId = FillCyberSourceTxnId(transaction, CyberSourceTxnId);
            }
            if (CyberSourceTxnId != null)
            {
                string tranactionNo = null;
                adapt.CyberSourceTxnTypeId = CyberSourceTxnId.Value;
                // For follow-up operations, the original's external receipt number becomes the
                // transaction number, and its URN is copied onto the request.
                if (originalTrxn != null)
                {
                    tranactionNo = originalTrxn.ExternalReceiptNo;
                    transaction.UniqueReferenceNumber = originalTrxn.URN;
                }
                cybersourceConfigurations = GetCyberSourceObj(transaction, CyberSourceTxnId.Value, tranactionNo,
                    dstHost.HostRefId);
            }

            return cybersourceConfigurations;
        }

        /// <summary>
        /// Prepares the request for a Mada-format host. MessageTypeID changes only for PC020000 and
        /// PC000000, and other codes keep whatever value arrived. This variant sets no trace number
        /// or business code, but builds the same 22/13/3/2 merchant block as AFS.
        /// </summary>
        private void FillDataForMada(ExecuteTransactionReq transaction, long? bankId)
        {
            if (transaction.ProcessingCode == ProcessingCodeConstants.PC020000)
            {
                transaction.MessageTypeID = MessageTypeConstants.MT1220.ToString();
            }
            else if (transaction.ProcessingCode == ProcessingCodeConstants.PC000000)
            {
                transaction.MessageTypeID = MessageTypeConstants.MT1100.ToString();
            }

            transaction.AcquirerTerminalId = !string.IsNullOrWhiteSpace(transactionTerminal.AcquirerTerminalId) ? transactionTerminal.AcquirerTerminalId : transactionTerminal.TerminalId.ToString("0");
            string stateName = string.Empty;
            string countryIso = string.Empty;
            if (transactionMerchant.StateId.HasValue)
            {
                var state = CacheManager.Instance.StateList.FirstOrDefault(s => s.Id == transactionMerchant.StateId.Value);
                if (state != null)
                {
                    stateName = state.Name;
                }
            }
            if (transactionMerchant.CountryId.HasValue)
            {
                var country = CacheManager.Instance.CountryList.FirstOrDefault(s => s.Id == transactionMerchant.CountryId.Value);
                if (country != null)
                {
                    countryIso = country.Iso;
                }
            }
            string savedName = string.Format("{0}{1}{2}{3}",
                Convert.ToString(transactionMerchant.MerchantName).PadRightExact(22, ' '),
                Convert.ToString(stateName).PadRightExact(13, ' '),
                string.Empty.PadRightExact(3, ' '),
                Convert.ToString(countryIso).PadRightExact(2, ' '));
            transaction.MerchantName = savedName;
            transaction.AcquiringInstID = transactionMerchant.AcquirerId;
            transaction.MerchantType = transactionMerchant.CategoryCodeId.GetValueOrDefault().ToString();
            transaction.BankId = transactionMerchant.BankId.GetValueOrDefault().ToString();

        }

        /// <summary>
        /// Rejects a Purchase sent as a web request to a CyberSource-format host when the channel
        /// has both IsAuthCaptureMPGS and Enforce3DSecure set. In every other case it returns
        /// without effect, including when dstHost is null.
        /// </summary>
        private void CheckMerchantForMIGS(ExecuteTransactionReq transaction, HostsCommunicator dstHost)
        {
            if (dstHost != null && dstHost.MessageFormat == MessageFormat.CyberSource)
            {
                //MIGS Cannot support 3DS for Sale Transactions, so return with error in this case
                if (transaction.IsWebRequest)
                {
                    if( merchantChannel.IsAuthCaptureMPGS == true && merchantChannel.Enforce3DSecure == true)
                    {
                        if (TxnTypeId == (int)TransactionType.Purchase)
                        {
                            throw new SOLRANEXBusinessException(MiGSConstants.MerchantNotAllowedFor3DS);
                        }
                    }
                    
                }
            }
        }
        /// <summary>
        /// Exceptions from ValidateRequiredFields are recorded in ListExceptionDetails instead of
        /// being raised, so later steps must read isRequestValid to learn that the request failed.
        /// </summary>
        protected override void ValidateRequest(T requestParameter)
        {
            try
            {
                isRequestValid = ValidateRequiredFields(requestParameter, currCommunicationLog);
            }
            catch (Exception ex)
            {
                ListExceptionDetails.Add(new ExceptionDetails(ex));
                isRequestValid = false;
            }
        }

    }
}
