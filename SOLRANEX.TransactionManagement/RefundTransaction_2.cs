/*
 * Processes a refund against a stored transaction. BeforeExecute authenticates the caller, loads
 * the original transaction, caps the refund amount and checks that the caller's bank or merchant
 * owns the transaction. It leaves the profile, transaction, currency fraction and merchant in
 * fields that Execute reads, so it must run first. Execute runs eligibility checks, then routes by
 * the transaction type's channel: to the UPG gateway, a PWMS refund, a P2M refund, or, for card
 * channels, an NPS, NPG or generic host message, optionally using a stored card token. The UPG
 * path holds shadow balance, stores a new refund transaction on success, releases the hold on
 * failure and writes an encrypted communication log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Framework.Core;
using Common.Message.Framework.core;
using Common.Exceptions;
using Framework.Manager;
using Common.DbPropertyLayer;
using Common.Message.TransactionMessages;
using SOLRANEX.HostsCommunicatorEngine;
using DBHlp = SOLRANEX.DBHelper;
using Util = SOLRANEX.Utilities;
using SOLRANEX.Security;
using Newtonsoft.Json;
using Message = Common.Message.CubeMessages;
using Common.Constants;
using TransactionType = Common.Constants.TransactionType;
using Common.Message.BalanceManagement;
using System.Web.Security;
using WebMatrix.WebData;
using Newtonsoft.Json.Linq;
using Framework.Definitions;
using Common.Message.IntegrationMessages;
using Common.Message.IntegrationMessages.Tokenization;
using Common.Message.IntegrationMessages.UPG;
using SOLRANEX.Adapters;
using SOLRANEX.mVisaManagement;
using Common.Message.EBCMessages;
using Common.Message.mVisaMessages;
using Common.Message.NPSMessages;
using Common.Message.NPGMessages;

namespace SOLRANEX.TransactionManagement
{
    /// <summary>
    /// Generic refund operation whose request and response types must derive from the refund
    /// messages and have parameterless constructors; one instance carries the state of a single
    /// refund between BeforeExecute, Execute and the UPG helpers.
    /// </summary>
    public class RefundTransaction<T, R> : TransformOperationBase<T, R>
        where T : RefundTransactionReq, new()
        where R : RefundTransactionRes, new()
    {
        /// <summary>
        /// Merchant that owns the original transaction, loaded in BeforeExecute and also handed to
        /// the base as RequestMerchant. It feeds the ownership checks, the activity check, the
        /// channel lookup, shadow balance and the stored refund transaction.
        /// </summary>
        private Merchant currentMerchant;
        /// <summary>
        /// Caller's profile: found by user name, or by CurrentUserId for bulk refunds. Its BankId
        /// selects the multi-refund setting and is sent to the refund check.
        /// </summary>
        private Common.DbPropertyLayer.UserProfile userProfile;
        /// <summary>
        /// Starts true and nothing here changes it; it gates only the internal request and response
        /// columns of the communication log.
        /// </summary>
        private bool LogRequest = true;
        /// <summary>
        /// Starts at 2 and is replaced in BeforeExecute by the fraction of the transaction's
        /// currency. Each ConvertToPiaster call uses it, so the ceiling check, the check request,
        /// the host amount and the stored refund share one scale.
        /// </summary>
        private int decimalFraction = 2;
        private string _ExternalResponse;
        private string _InternalRequest;
        private string _InternalResponse;
        /// <summary>
        /// Sent into the PWMS refund request and read back from that request afterwards.
        /// CallUPGPWMSRefund declares a local of the same name, so the UPG path does not touch this
        /// field.
        /// </summary>
        private bool isShadowUpdated = false;

        /// <summary>
        /// Public and starts at 0; it is passed unchanged to StoreTransaction as the communication
        /// log id of the new refund transaction.
        /// </summary>
        public long communicationLogId = 0;
        private string _ExternalRequest;
        /// <summary>
        /// Set only on card channels when the request HasToken and the host is not an EasyDebit
        /// format. When present it replaces the request's card data and lets the masked-PAN
        /// comparisons pass.
        /// </summary>
        public CardTokens cardToken;
        /// <summary>
        /// Original transaction, loaded in BeforeExecute from the request's TransactionId; every
        /// route reads it.
        /// </summary>
        private Transaction txn;
        /// <summary>
        /// Fetched in Execute before any route is chosen. The domestic-route check reads
        /// IsDomesticRoute, and InitMessage reads its terminal ids, UPG merchant id and secret key,
        /// so CallUPGPWMSRefund needs Execute to have set it.
        /// </summary>
        private FetchMerchantChannelRes merchantChannel;

        /// <summary>
        /// Each timestamp is captured when the matching message property is assigned and is passed
        /// to the communication log.
        /// </summary>
        protected virtual string InternalRequestLogDateTime { get; set; }
        protected virtual string InternalResponseLogDateTime { get; set; }
        protected virtual string ExternalRequestLogDateTime { get; set; }
        protected virtual string ExternalResponseLogDateTime { get; set; }
        /// <summary>
        /// Only the UPG path sets this, from the original transaction's terminal NodeId; on other
        /// paths it keeps whatever value it already had.
        /// </summary>
        protected virtual Nullable<int> CommunicationLogTerminalNodeId { get; set; }

        /// <summary>
        /// Assigning this property stamps ExternalResponseLogDateTime as month/day/year on a
        /// 12-hour clock with milliseconds and an AM/PM marker.
        /// </summary>
        protected virtual string ExternalResponse
        {
            get
            {
                return _ExternalResponse;
            }
            set
            {
                ExternalResponseLogDateTime = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt");
                _ExternalResponse = value;
            }
        }

        /// <summary>
        /// Assigning this property stamps InternalRequestLogDateTime in the same format.
        /// </summary>
        protected virtual string InternalRequest
        {
            get
            {
                return _InternalRequest;
            }
            set
            {
                InternalRequestLogDateTime = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt");
                _InternalRequest = value;
            }
        }

        /// <summary>
        /// Assigning this property stamps InternalResponseLogDateTime; GetResponseForLog assigns
        /// it, so the stamp marks when the log entry was built.
        /// </summary>
        protected virtual string InternalResponse
        {
            get
            {
                return _InternalResponse;
            }
            set
            {
                InternalResponseLogDateTime = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt");
                _InternalResponse = value;
            }
        }

        /// <summary>
        /// This class never assigns these ids; LogCommunicationMessage passes them to the log as
        /// they stand.
        /// </summary>
        protected int MessageTypeId { get; set; }
        protected int MessageFormatId { get; set; }

        /// <summary>
        /// True only when the environment resource equals the Prod enum name. All three UPG
        /// branches in Execute require it, so outside that environment UPG merchants fall through
        /// to the non-UPG routes.
        /// </summary>
        public override bool AllowCallUPG
        {
            get
            {
                return (Resources.SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.Prod.ToString());
            }
        }

        /// <summary>
        /// Passed to the communication log as they stand; this class never assigns either one.
        /// </summary>
        protected long TransactionLogId { get; set; }

        protected Nullable<int> PWMSTxnId { get; set; }

        protected virtual string ExternalRequest
        {
            get
            {
                return _ExternalRequest;
            }
            set
            {
                ExternalRequestLogDateTime = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt");
                _ExternalRequest = value;
            }
        }

        /// <summary>
        /// Fixed overrides: this operation asks for the system-mode check and identifies itself as
        /// a refund.
        /// </summary>
        protected override bool CheckSystemMode
        {
            get
            {
                return true;
            }
        }

        protected override bool IsRefund
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Validation runs in a fixed order, and the first failure throws: credentials, user
        /// profile, transaction, amount ceiling, merchant ownership.
        /// </summary>
        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            // The log copy of the request is made before any other step, with UserPassword, CVV2
            // and PAN removed, and assigning it through the property stamps
            // InternalRequestLogDateTime.
            InternalRequest = _InternalRequest = SerializeRequestForLog(requestParameter);

            // A single refund must carry a user name and password. A bulk refund instead takes the
            // user from CurrentUserId.
            if (!requestParameter.IsBulkRefund)
            {
                if (string.IsNullOrEmpty(requestParameter.UserName) || string.IsNullOrEmpty(requestParameter.UserPassword))
                    throw new SOLRANEXBusinessException(BusinessExceptionConstants.SetUserNameAndPassword);

                // An unknown user name and a wrong password both end in InvalidUserName, so the
                // caller cannot tell which check failed.
                userProfile = DBHlp.UserProfileDBHelper.GetUserProfileByUserName(requestParameter.UserName);
                if (userProfile == null)
                    throw new SOLRANEXBusinessException(BusinessExceptionConstants.InvalidUserName);

                if (!Membership.Provider.ValidateUser(requestParameter.UserName, requestParameter.UserPassword))
                    throw new SOLRANEXBusinessException(BusinessExceptionConstants.InvalidUserName);
            }
            else
            {
                // A missing CurrentUserId becomes 0 through GetValueOrDefault, and that id is what
                // gets looked up.
                userProfile = DBHlp.UserProfileDBHelper.GetUserProfile(requestParameter.CurrentUserId.GetValueOrDefault(), false);
                if (userProfile == null)
                    throw new SOLRANEXBusinessException(UserModuleConstants.UserNotAuthorizes);
            }

            txn = DBHlp.TransactionDBHelper.GetTransaction(requestParameter.TransactionId);
            if (txn == null)
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);

            // The currency's fraction must be known before the next line converts the requested
            // amount.
            decimalFraction = CurrencyManagement.GetDecimalFraction(txn.CurrencyId);

            // The refund ceiling is Amount plus tip plus fee, and a null tip or fee counts as 0.
            // Example: Amount 1000, TipAmount 100, FeeAmount null gives a ceiling of 1100, so a
            // request that converts to 1200 throws InvalidTransactionRefundAmount.
            if (txn.Amount + txn.TipAmount.GetValueOrDefault() + txn.FeeAmount.GetValueOrDefault() < Util.AmountConverter.ConvertToPiaster(requestParameter.Amount, decimalFraction))
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidTransactionRefundAmount);

            // A null MerchantRefId on the transaction looks up merchant 0.
            currentMerchant = DBHlp.MerchantDBHelper.GetMerchant(txn.MerchantRefId.GetValueOrDefault(), false);
            RequestMerchant = currentMerchant;

            // Ownership rule for single refunds. A bank user (no MerchantRefId) must share the
            // merchant's BankId. A merchant user's id must match the transaction's merchant, its
            // aggregator, or the merchant's parent.
            if (!requestParameter.IsBulkRefund)
            {
                if (userProfile.MerchantRefId == null)
                {
                    if (currentMerchant.BankId != userProfile.BankId)
                        throw new SOLRANEXBusinessException("This transaction is not related to this merchant.");
                }
                else
                {
                    if (txn.MerchantRefId != userProfile.MerchantRefId && txn.AggregatorId != userProfile.MerchantRefId && currentMerchant.MerchantParentId != userProfile.MerchantRefId)
                        throw new SOLRANEXBusinessException("This transaction is not related to this merchant.");
                }
            }
        }

        /// <summary>
        /// Checks eligibility again, builds the shared refund details, then sends the refund
        /// through the route chosen by the channel of the original transaction type.
        /// </summary>
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Per-bank switch for several refunds against one transaction; only the PWMS route
            // receives it.
            bool EnableRefundMultiBanks = SysConfigurationManager.EnableMultiRefundTransactionPerBank(userProfile.BankId.GetValueOrDefault());
            // Same merchant id as currentMerchant, loaded again. This copy goes to the refund
            // check, and its IsUPG flag decides the UPG routes.
            Merchant transactionMerchant = DBHlp.MerchantDBHelper.GetMerchant(txn.MerchantRefId.GetValueOrDefault(), false);
            // The returned object is not read, so only an exception from CheckTransactionForRefund
            // stops the refund here. It gets the amount already refunded, the refunded flag and
            // the converted request amount cast to long.
            new CheckTransactionForRefund().ExecuteOperation(new CheckTransactionForRefundReq()
            {
                TransactionId = txn.ID,
                TxnTypeId = txn.TxnTypeId,
                IsRefunded = txn.IsRefunded,
                TransactionAmount = txn.Amount.GetValueOrDefault(),
                Amount = (long)Util.AmountConverter.ConvertToPiaster(requestParameter.Amount, decimalFraction),
                BankId = userProfile.BankId,
                Lang = CUBELang.en,
                TotalAmountRefunded = txn.TotalAmountRefunded,
                HostRefId = txn.HostRefId,
                Merchant = transactionMerchant,
                TxnDate = txn.Date
            });

            // The terminal of the original transaction must still exist; a null TerminalNodeId
            // looks up node 0.
            Common.DbPropertyLayer.Terminal terminal = DBHlp.TerminalDBHelper.GetTerminal(txn.TerminalNodeId.GetValueOrDefault());
            if (terminal == null)
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidTerminal);

            // The channel comes from the cached transaction type that matches the original
            // TxnTypeId, and it picks the branch below.
            int transactionChannel = CacheManager.Instance.TransactionTypesList.Where(x => x.TransactionTypeId == txn.TxnTypeId).FirstOrDefault().TransactionChannel;

            // Merchant and terminal must both be active for that channel, or the refund is refused
            // with the CantRefundTransaction message.
            if (!new CheckActivityMerchantAndTerminal().ExecuteOperation(new CheckActivityMerchantAndTerminalReq() { CurrentMerchant = currentMerchant, CurrentTerminal = terminal, CheckForChannel = (TransactionChannel)transactionChannel }).IsValid)
            {
                throw new SOLRANEXBusinessException(GetErrorMessage(ErrorMessagesEnum.CantRefundTransaction, CUBELang.en));
            }

            // Reason, source and creating user are built once and passed to every non-UPG route.
            RefundTransactionDetails transactionDetails = new RefundTransactionDetails();
            FillRefundTransactionDetails(requestParameter, userProfile, transactionDetails);

            FetchMerchantChannel op = new FetchMerchantChannel();
            merchantChannel = op.ExecuteOperation(new FetchMerchantChannelReq()
            {
                Merchant = currentMerchant
            });

            // A second lookup of the same transaction id. This object goes only to
            // CallUPGPWMSRefund, which marks it refunded and saves it; the other routes use txn.
            var transaction = DBHlp.TransactionDBHelper.GetTransaction(requestParameter.TransactionId);

            if (transactionChannel == (int)TransactionChannel.Pull)
            {
                // The UPG path returns at once, so DecimalFraction at the end of Execute is not
                // set on that path.
                if (AllowCallUPG && transactionMerchant.IsUPG)
                {
                    CallUPGPWMSRefund(requestParameter, responseParameter, transaction);
                    return;
                }
                else
                {
                    // The PWMS refund gets the shadow flag in the request object and may change it
                    // there, so the field is copied back from that same object after the call.
                    PWMSRefundBase op1 = new PWMSRefundBase();
                    var inparams = new PWMSRefundReq() { MerchantChannel = merchantChannel, Amount = requestParameter.Amount, RefundReason = requestParameter.RefundReason, Txn = txn, IsEnableMultiRefund = EnableRefundMultiBanks, RefundTransactionDetails = transactionDetails, CurrentMerchant = currentMerchant, IsShadowUpdated = isShadowUpdated };
                    var outparams = new PWMSRefundRes();
                    op1.ExecuteOperation(inparams, outparams);
                    isShadowUpdated = inparams.IsShadowUpdated;

                    // Only an Exception result throws; any other result, Failure included, is
                    // copied into the response without an exception.
                    if (outparams.Success == SuccessEnum.Exception)
                        throw new SOLRANEXBusinessException(outparams.Message);

                    responseParameter.ExternalTxnId = outparams.ExternalTxnId;
                    responseParameter.Success = outparams.Success;
                    responseParameter.ReceiverAccountName = outparams.ReceiverAccountName;
                    responseParameter.ReceiverAccountNumber = outparams.ReceiverAccountNumber;
                    responseParameter.ReceiverScheme = outparams.ReceiverScheme;
                }
            }
            else if (transactionChannel == (int)TransactionChannel.Push)
            {
                if (AllowCallUPG && transactionMerchant.IsUPG)
                {
                    CallUPGPWMSRefund(requestParameter, responseParameter, transaction);
                    return;
                }
                else
                {
                    // Push refunds go through the P2M service, with the original transaction and
                    // the converted-from amount.
                    var mvisaRefundReq = new P2MRefundmVisaReq()
                    {
                        Amount = requestParameter.Amount,
                        Transaction = txn,
                        RefundTransactionDetails = transactionDetails
                    };

                    var op2 = new P2MRefundService() { AllowAnonymous = true };
                    var op2Resp = op2.ExecuteOperation(mvisaRefundReq);

                    // Success copies the external id and names the original card and holder as
                    // receiver. Failure throws the first error, which is null when the list is
                    // empty; any other status becomes a RequestError system exception.
                    if (op2Resp.Success == SuccessEnum.Success)
                    {
                        responseParameter.ExternalTxnId = op2Resp.ExternalTxnId;
                        responseParameter.Success = SuccessEnum.Success;
                        responseParameter.ReceiverAccountNumber = txn.CardNo;
                        responseParameter.ReceiverAccountName = txn.CardHolderName;
                    }
                    else if (op2Resp.Success == SuccessEnum.Failure)
                    {
                        throw new SOLRANEXBusinessException(op2Resp.Errors.FirstOrDefault());
                    }
                    else
                    {
                        throw new SOLRANEXSystemException(MwServerConstants.RequestError);
                    }


                }
            }
            else if (transactionChannel == (int)TransactionChannel.Card || transactionChannel == (int)TransactionChannel.BankCard)
            {
                // Host whose HostRefId matches the transaction's, or null when none matches; a
                // null HostRefId matches 0.
                var hostCube = MWServer.Instance.HostsFactory.HostsList.Where(x => x.HostRefId == txn.HostRefId.GetValueOrDefault()).FirstOrDefault();

                BankConfiguration bankConfig = CacheManager.Instance.GetBankConfiguration(currentMerchant.BankId.GetValueOrDefault());

                // On card channels UPG is used only when the host itself speaks the UPGTransaction
                // format.
                if (AllowCallUPG && transactionMerchant.IsUPG && hostCube.MessageFormat == MessageFormat.UPGTransaction)
                {
                    CallUPGPWMSRefund(requestParameter, responseParameter, transaction);
                    return;
                }

                // Applies only when both the bank configuration and the merchant channel enable
                // domestic routing. In Prod with the IsLibya resource set to "true" (any case) the
                // host must be DomesticIST; otherwise it must be DomesticRoute.
                if (hostCube != null && bankConfig != null
                   && bankConfig.DomesticRoute && this.merchantChannel.IsDomesticRoute)
                {
                    if (Resources.SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.Prod.ToString() && Resources.SOLRANEX_App_GlobalResources.IsLibya.ToLower() == "true")
                    {
                        if (hostCube.MessageFormat != MessageFormat.DomesticIST)
                            throw new SOLRANEXBusinessException(MwServerConstants.InvalidDomesticRoute);
                    }
                    else if (hostCube.MessageFormat != MessageFormat.DomesticRoute)
                        throw new SOLRANEXBusinessException(MwServerConstants.InvalidDomesticRoute);
                }

                // A stored card token is fetched only for hosts outside the three EasyDebit
                // formats, since those hosts take card data from the stored transaction.
                if (requestParameter.HasToken
                    && (hostCube.MessageFormat != MessageFormat.EasyDebitNPS && hostCube.MessageFormat != MessageFormat.EasyDebitCube && hostCube.MessageFormat != MessageFormat.EasyDebitNPG))
                {
                    try
                    {
                        var req = new GetPaymentTokenReq();
                        // The same local timestamp goes into both the hashed data and the request,
                        // so the two always agree.
                        var datetimeLocalTrxn = DateTime.Now.ToString("yyMMddHHmmss");
                        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
                        requestParameters.Add(MwServerConstants.MessageTypeID, MiGSConstants.MTID);
                        requestParameters.Add(MwServerConstants.DateTimeLocalTrxn, datetimeLocalTrxn);

                        // Hash input is the two fields sorted by key and joined as key=value
                        // pairs; see ComposeData.
                        string dataToHash = ComposeData(requestParameters);
                        string calculatedSecureHash = string.Empty;
                        try
                        {
                            // A hashing failure is turned into a generic RequestError.
                            calculatedSecureHash = SecureHash.GenerateSecureHash(dataToHash, MwServerConstants.TokenizationSecretKey);
                        }
                        catch (Exception)
                        {
                            throw new SOLRANEXSystemException(MwServerConstants.RequestError);
                        }

                        // The token is looked up by this transaction's id, then by OriginalTxnId
                        // when that is greater than 0. With neither found the refund stops with
                        // RequestError.
                        var tokenInDB = DBHlp.TransactionsTokenDBHelper.GetTransactionsToken(txn.ID);

                        if (tokenInDB == null)
                        {
                            if (txn.OriginalTxnId != null)
                            {
                                if (txn.OriginalTxnId.GetValueOrDefault() > 0)
                                {
                                    tokenInDB = DBHlp.TransactionsTokenDBHelper.GetTransactionsToken(txn.OriginalTxnId.GetValueOrDefault());
                                }
                            }
                            if (tokenInDB == null)
                            {
                                throw new SOLRANEXSystemException(MwServerConstants.RequestError);
                            }
                        }

                        var tokensToGet = new List<string>();
                        tokensToGet.Add(tokenInDB.Token);

                        req.SecureHash = calculatedSecureHash;
                        req.Tokens = tokensToGet;
                        req.MessageTypeID = MiGSConstants.MTID;
                        req.DateTimeLocalTrxn = datetimeLocalTrxn;

                        // The tokenization service must return a list that holds the same token
                        // string; a null response or no match is treated as a failure.
                        var tokensResponse = TokenizationCommunicator.Instance.SendRequest<GetPaymentTokenRes>(req, TokenizationCommunicatorActions.GetPaymentToken, RequestLanguage);

                        if (tokensResponse == null || !tokensResponse.PaymentTokenList.Any(x => x.Token == tokenInDB.Token))
                        {
                            throw new SOLRANEXSystemException(MwServerConstants.RequestError);
                        }

                        cardToken = tokensResponse.PaymentTokenList.FirstOrDefault(x => x.Token == tokenInDB.Token);

                    }
                    catch (Exception ex)
                    {
                        throw new SOLRANEXSystemException(MwServerConstants.RequestError);
                    }
                }

                var maskedPan = string.Empty;

                // EasyDebit hosts take the card number and holder name from the stored
                // transaction, replacing whatever the request sent.
                if (hostCube.MessageFormat == MessageFormat.EasyDebitCube || hostCube.MessageFormat == MessageFormat.EasyDebitNPG || hostCube.MessageFormat == MessageFormat.EasyDebitNPS)
                {
                    requestParameter.PAN = txn.CardNo;
                    requestParameter.CardHolderName = txn.CardHolderName;
                }

                if (!string.IsNullOrEmpty(requestParameter.PAN))
                {
                    maskedPan = Util.GlobalExtensions.MaskCard(requestParameter.PAN);
                }

                // EasyDebitCube and EasyDebitNPG send the masked PAN onward. Any other format
                // without a token must supply a PAN whose masked form equals the stored CardNo.
                if (hostCube.MessageFormat == MessageFormat.EasyDebitCube || hostCube.MessageFormat == MessageFormat.EasyDebitNPG)
                {
                    requestParameter.PAN = maskedPan;
                }
                else if (cardToken == null && (txn.CardNo != maskedPan))
                {
                    throw new SOLRANEXBusinessException(MwServerConstants.InvalidCardNumber);
                }

                // Before an NPS refund, a stored encrypted card number, when present, must match
                // the request PAN unless a token is in use. If decryption fails the error is
                // dropped and oldCard stays empty, so the comparison is skipped.
                if (hostCube.MessageFormat == MessageFormat.DomesticRoute)
                {
                    var existingTxnNPSDetails = DBHlp.NPSTransactionDetailsDBHelper.GetNPSTransactionDetailsTransactionId(txn.ID);
                    if (existingTxnNPSDetails != null && !string.IsNullOrWhiteSpace(existingTxnNPSDetails.EncryptedCardNo))
                    {
                        string oldCard = string.Empty;
                        try
                        {
                            oldCard = RC5DataEncryption.DecryptData(existingTxnNPSDetails.EncryptedCardNo);
                        }
                        catch (Exception exc) { }

                        if (!string.IsNullOrWhiteSpace(oldCard) && requestParameter.PAN != oldCard && cardToken == null)
                        {
                            throw new SOLRANEXBusinessException(MwServerConstants.InvalidCardNumber);
                        }
                    }

                    // Request fields come from the refund request; a token, when present,
                    // overrides CVV, PAN and expiry date.
                    var opNPSReq = new RefundSaleNPSReq()
                    {
                        Amount = requestParameter.Amount,
                        CVV = requestParameter.CVV2,
                        DateExpiration = requestParameter.ExpiryDate,
                        PAN = requestParameter.PAN,
                        Transaction = txn,
                        RefundTransactionDetails = transactionDetails
                    };

                    if (cardToken != null)
                    {
                        opNPSReq.CVV = Convert.ToString(cardToken.CVV);
                        opNPSReq.PAN = cardToken.CardNumber;
                        opNPSReq.DateExpiration = cardToken.ExpDate;
                    }

                    var npsOp = new RefundSaleNPS() { AllowAnonymous = true };
                    var opResp = npsOp.ExecuteOperation(opNPSReq);
                    // A null reply marks CommunicationError with an empty ErrorTicket before
                    // throwing; any non-success reply throws its first error.
                    if (opResp == null)
                    {
                        responseParameter.Success = SuccessEnum.CommunicationError;
                        responseParameter.ErrorTicket = "";
                        throw new SOLRANEXBusinessException(MwServerConstants.ServerConnectionError);
                    }
                    if (opResp.Success != SuccessEnum.Success)
                    {
                        throw new SOLRANEXBusinessException(opResp.Errors.FirstOrDefault());
                    }
                    responseParameter.Success = opResp.Success;
                }
                else if (hostCube.MessageFormat == MessageFormat.DomesticIST)
                {
                    // The NPG route follows the NPS pattern without the stored-card comparison.
                    var opNPGReq = new RefundSaleNPGReq()
                    {
                        Amount = requestParameter.Amount,
                        CVV = requestParameter.CVV2,
                        DateExpiration = requestParameter.ExpiryDate,
                        PAN = requestParameter.PAN,
                        Transaction = txn,
                        RefundTransactionDetails = transactionDetails
                    };

                    if (cardToken != null)
                    {
                        opNPGReq.CVV = Convert.ToString(cardToken.CVV);
                        opNPGReq.PAN = cardToken.CardNumber;
                        opNPGReq.DateExpiration = cardToken.ExpDate;
                    }

                    var npgOp = new RefundSaleNPG() { AllowAnonymous = true };
                    var opResp = npgOp.ExecuteOperation(opNPGReq);
                    if (opResp == null)
                    {
                        responseParameter.Success = SuccessEnum.CommunicationError;
                        responseParameter.ErrorTicket = "";
                        throw new SOLRANEXBusinessException(MwServerConstants.ServerConnectionError);
                    }
                    if (opResp.Success != SuccessEnum.Success)
                    {
                        throw new SOLRANEXBusinessException(opResp.Errors.FirstOrDefault());
                    }
                    responseParameter.Success = opResp.Success;
                }
                else
                {
                    // All other card hosts get a generic transaction message. SystemTraceNr is a
                    // random value from 0 to 9998 padded to four digits, so 42 becomes "0042". The
                    // amount is the converted value as a string.
                    var cubeReq = new Message.ExecuteTransactionReq()
                    {
                        PAN = requestParameter.PAN,
                        cvv2 = requestParameter.CVV2,
                        DateExpiration = requestParameter.ExpiryDate,
                        DateTimeLocalTrxn = DateTime.Now.ToString("yyMMddHHmmss"),
                        AmountTrxn = Util.AmountConverter.ConvertToPiaster(requestParameter.Amount, decimalFraction).ToString(),
                        CardAcceptorTerminalID = Convert.ToString(txn.TerminalId),
                        CardAcceptorIDcode = Convert.ToString(txn.MerchantId),
                        SystemTraceNr = new Random().Next(0, 9999).ToString("D4"),
                        TransactionNo = Convert.ToString(txn.RRN),
                        CurrencyCodeTrxn = Convert.ToString(txn.CurrencyId),
                        HostID = hostCube.HostID,
                        ProcessingCode = MiGSConstants.refundPC,
                        POSEntryMode = MwServerConstants.ManualEntryMode,
                        MessageTypeID = MiGSConstants.MTID,
                        IsWebRequest = true,
                        OriginalTransactionId = txn.ID,
                        CardHolderName = requestParameter.CardHolderName
                    };

                    // A token supplies the full card data, including track 2, chip data and PIN
                    // block, none of which the request provides.
                    if (cardToken != null)
                    {
                        cubeReq.PAN = cardToken.CardNumber;
                        cubeReq.Track2Data = cardToken.Track2Data;
                        cubeReq.ICCardSystemRelatedData = cardToken.ICCardSystemRelatedData;
                        cubeReq.PinBlock = cardToken.PinBlock;
                        cubeReq.DateExpiration = cardToken.ExpDate;
                        cubeReq.cvv2 = Convert.ToString(cardToken.CVV);
                        cubeReq.CardHolderName = cardToken.CardHolderName;
                    }

                    // The reference defaults to the RRN. EasyDebitNPG, EasyDebitCube and
                    // ContactLess hosts use the ExternalReceiptNo instead.
                    if (hostCube.MessageFormat == MessageFormat.EasyDebitNPG || hostCube.MessageFormat == MessageFormat.EasyDebitCube)
                    {
                        cubeReq.TransactionNo = Convert.ToString(txn.ExternalReceiptNo);
                    }
                    else if (hostCube.MessageFormat == MessageFormat.EasyDebitNPS)
                    {
                        cubeReq.TransactionNo = Convert.ToString(txn.RRN);
                    }
                    else if (hostCube.MessageFormat == MessageFormat.ContactLess)
                    {
                        cubeReq.TransactionNo = Convert.ToString(txn.ExternalReceiptNo);
                    }


                    cubeReq.RefundReason = transactionDetails.RefundReason;
                    cubeReq.RefundSource = transactionDetails.RefundSource;
                    cubeReq.RefundUserCreatorId = transactionDetails.RefundUserCreatorId;

                    var cubeOp = new ExecuteTransaction() { AllowAnonymous = true };
                    var opResp = cubeOp.ExecuteOperation(cubeReq);
                    if (opResp == null)
                    {
                        responseParameter.Success = SuccessEnum.CommunicationError;
                        responseParameter.ErrorTicket = "";
                        throw new SOLRANEXBusinessException(MwServerConstants.ServerConnectionError);
                    }
                    // Any non-blank MWActionCode fails the refund with MWMessage before the host
                    // ActionCode is looked at.
                    if (!string.IsNullOrWhiteSpace(opResp.MWActionCode))
                    {
                        responseParameter.Success = SuccessEnum.Failure;
                        throw new SOLRANEXBusinessException(opResp.MWMessage);
                    }

                    // Only ActionCode "00" counts as approved; a failure with a blank message
                    // throws the text "Error".
                    if (opResp.ActionCode != "00")
                    {
                        responseParameter.Success = SuccessEnum.Failure;
                        var msg = opResp.Message;
                        if (string.IsNullOrWhiteSpace(msg))
                            msg = "Error";

                        throw new SOLRANEXBusinessException(msg);
                    }

                    responseParameter.Success = SuccessEnum.Success;

                    responseParameter.ReceiverAccountNumber = txn.CardNo;
                    responseParameter.ReceiverAccountName = txn.CardHolderName;
                }
            }

            // Reached by every non-UPG route that did not throw. If the channel matched no branch,
            // this is the only response field set.
            responseParameter.DecimalFraction = decimalFraction;
        }

        /// <summary>
        /// The source is always ConciergeMiddleware, and the creator id is null when no profile is
        /// given.
        /// </summary>
        private static void FillRefundTransactionDetails(T requestParameter, Common.DbPropertyLayer.UserProfile userProfile, RefundTransactionDetails transactionDetails)
        {
            transactionDetails.RefundReason = requestParameter.RefundReason;
            transactionDetails.RefundSource = Convert.ToInt32(RefundSource.ConciergeMiddleware);
            transactionDetails.RefundUserCreatorId = (userProfile == null) ? null : (int?)userProfile.UserId;
        }

        /// <summary>
        /// Builds the request's JSON property tree, removes the three sensitive properties by exact
        /// name and returns compact JSON.
        /// </summary>
        private static string SerializeRequestForLog(T requestParameter)
        {
            var logObject = JObject.FromObject(requestParameter);
            logObject.Remove("UserPassword");
            logObject.Remove("CVV2");
            logObject.Remove("PAN");
            return logObject.ToString(Formatting.None);
        }

        /// <summary>
        /// Returns empty for null input; otherwise it joins pairs sorted by key. Example: {b=2,
        /// a=1} gives "a=1&amp;b=2&amp;", and Trim('&amp;') drops the trailing separator to leave
        /// "a=1&amp;b=2".
        /// </summary>
        private string ComposeData(Dictionary<string, string> requestParameters)
        {
            if (requestParameters == null)
                return string.Empty;

            string result = string.Empty;

            requestParameters = requestParameters.OrderBy(pair => pair.Key).ToDictionary(pair => pair.Key, pair => pair.Value);
            foreach (var item in requestParameters)
            {
                result += string.Format("{0}={1}&", item.Key, item.Value);
            }

            return result.Trim('&');
        }

        /// <summary>
        /// Sends the refund to UPG: it places a shadow-balance hold, sends the message, records the
        /// result, then confirms or releases the hold. shadowHoldPending records whether the catch
        /// block still owes a release.
        /// </summary>
        private void CallUPGPWMSRefund(T requestParameter, R responseParameter, Transaction transaction)
        {
            bool shadowHoldPending = false;
            try
            {
                UPGMessagesAdapter adp = new UPGMessagesAdapter();
                ExternalUPGRequestBase req = null;
                ExternalUPGResponseBase responseResult = null;
                UPGReq upgReq = new UPGReq();
                HostsCommunicatorWithVariables host = Framework.Core.MWServer.Instance.HostsFactory.GetHost(UPGConstants.UPGHost);

                if (transaction == null)
                    throw new SOLRANEXBusinessException(MwServerConstants.TransactionNotFound);

                // The local hides the isShadowUpdated field. It holds whether the limit check
                // placed a hold, and it is checked with excludeBalanceLimit true and
                // withoutBalanceUpdate false.
                var isShadowUpdated = ShadowBalanceCheckLimit(transaction, currentMerchant, transaction.TerminalId, true, false);
                shadowHoldPending = isShadowUpdated;

                // Base adapter data must be filled before the message is built and converted.
                base.FillAdapterData(requestParameter, adp, host);

                InitMessage(requestParameter, upgReq, transaction);

                req = adp.ConvertToExternalRequest(upgReq, MessageFormat.UPGTransaction);
                // The external request is serialized for the log before ServiceURl is set, so the
                // logged copy does not carry the URL.
                ExternalRequest = JsonConvert.SerializeObject(req);

                req.ServiceURl = "paylink.svc/api/RefundTransaction";

                responseResult = host.SendMessage(req);

                // A null reply throws here and is caught below, which releases a pending hold.
                if (responseResult == null)
                    throw new SOLRANEXBusinessException("Could not Connect to UPG");

                InitResponse(responseParameter, responseResult);
                var terminal = DBHlp.TerminalDBHelper.GetTerminal(txn.TerminalNodeId.GetValueOrDefault());
                // The terminal lookup uses txn, and only its NodeId is needed here, for the log.
                CommunicationLogTerminalNodeId = terminal.NodeId;
                // The logged external response is the mapped response, not the raw UPG reply.
                ExternalResponse = JsonConvert.SerializeObject(responseParameter);

                // The flag is cleared before the refund transaction is stored, so an exception
                // from here on is not followed by a release in the catch block.
                if (responseParameter.Success == SuccessEnum.Success && isShadowUpdated)
                {
                    shadowHoldPending = false;
                    int TxnTypeId = GetTransactionType(transaction.TxnTypeId);
                    // The new transaction is stored with the mapped balance-limit type, the
                    // network reference as receipt number and the original transaction id.
                    var transactionNew = StoreTransaction(requestParameter.Amount, transaction.Mobile, responseResult.NetworkReference, transaction.CardHolderName, currentMerchant, terminal, TxnTypeId, communicationLogId, responseParameter.ReceiverScheme, transaction.ID);

                    TransactionIsRefund(transaction);
                    // The hold is confirmed against the new refund transaction with zero fee and
                    // tip.
                    ShadowBalanceSucess(transactionNew, currentMerchant, 0, 0);
                }
                else
                {
                    // Reached on a failed reply or when no hold was placed; the release call is
                    // made in both cases.
                    shadowHoldPending = false;
                    UpdateShadowBalanceFail(transaction, currentMerchant);
                }
            }
            catch (Exception exc)
            {
                // The exception is logged, a pending hold is released (a release error is only
                // logged), and the original error is rethrown wrapped with an empty message.
                LogManager.LogException(exc, 0);
                if (shadowHoldPending)
                {
                    try
                    {
                        UpdateShadowBalanceFail(transaction, currentMerchant);
                    }
                    catch (Exception releaseExc)
                    {
                        LogManager.LogException(releaseExc, 0);
                    }
                }
                throw new SOLRANEXException("", exc);
            }

            // Reached only when no exception was thrown, so failed UPG calls write no
            // communication log here.
            LogCommunicationMessage(requestParameter, responseParameter);
        }

        /// <summary>
        /// Marks the given transaction object refunded and saves it as a whole.
        /// </summary>
        private void TransactionIsRefund(Transaction transaction)
        {
            transaction.IsRefunded = true;
            DBHlp.TransactionDBHelper.SaveTransaction(transaction);
        }

        /// <summary>
        /// Copies the refund request into the UPG message and adds merchant data from
        /// merchantChannel. Transaction types with MessageTypeID "700" or "600" use the DigitalQR
        /// terminal; every other type, and a type missing from the cache, uses the web terminal.
        /// </summary>
        private void InitMessage(T requestParameter, UPGReq req, Transaction transaction)
        {
            var transactionType = CacheManager.Instance.TransactionTypesList.FirstOrDefault(x => x.TransactionTypeId == transaction.TxnTypeId);
            req.Amount = requestParameter.Amount;
            req.AuditLogSessionId = requestParameter.AuditLogSessionId;
            req.CardHolderName = requestParameter.CardHolderName;
            req.CurrentUserBankId = requestParameter.CurrentUserBankId;
            req.CVV2 = requestParameter.CVV2;
            req.CurrentUserId = requestParameter.CurrentUserId;
            req.ExpiryDate = requestParameter.ExpiryDate;
            req.DateExpiration = requestParameter.ExpiryDate;
            req.HasToken = requestParameter.HasToken;
            req.IsForExport = requestParameter.IsForExport;
            req.IsForPDFExport = requestParameter.IsForPDFExport;
            req.PAN = requestParameter.PAN;
            req.PipelineParentId = requestParameter.PipelineParentId;
            req.RefundReason = requestParameter.RefundReason;
            req.RequestIp = requestParameter.RequestIp;
            req.SessionId = requestParameter.SessionId;
            req.TransactionId = requestParameter.TransactionId;
            req.UserName = requestParameter.UserName;
            req.UserPassword = requestParameter.UserPassword;
            if (transactionType != null)
            {
                if (transactionType.MessageTypeID == "700" || transactionType.MessageTypeID == "600")
                {
                    req.TerminalId = merchantChannel.DigitalQRTerminalId.ToString();
                }
                else
                {
                    req.TerminalId = merchantChannel.WebTerminalId.ToString();
                }
            }
            else
            {
                req.TerminalId = merchantChannel.WebTerminalId.ToString();
            }
            req.MerchantId = merchantChannel.UPGMerchantId.ToString();
            // SecureHash carries the merchant's UPG secret key itself, not a computed hash.
            req.SecureHash = merchantChannel.UPGSecretKey;
            req.DateTimeLocalTrxn = DateTime.Now.ToString("yyMMddHHmmss");
            req.IsServiceRefund = true;

            try
            {
                // ExtraInformation must parse as an int. A null value gives 0, and a parse error
                // is ignored, leaving TxnId as it was.
                req.TxnId = transaction.ExtraInformation != null ? int.Parse(transaction.ExtraInformation) : 0;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Copies the error and pipeline fields from the UPG reply. Success is set only when
        /// Success reads "true" in any case, such as "True"; otherwise Errors is replaced by a
        /// one-item list holding the reply Message, even when that is null.
        /// </summary>
        private void InitResponse(R responseParameter, ExternalUPGResponseBase responseResult)
        {
            responseParameter.Errors = responseResult.Errors;
            responseParameter.ErrorTicket = responseResult.ErrorTicket;
            responseParameter.PipelineId = responseResult.PipelineId;
            responseParameter.IsSubmittedForApproval = responseResult.IsSubmittedForApproval;
            responseParameter.IsLockForPipelineApproval = responseResult.IsLockForPipelineApproval;
            responseParameter.ExportFileUrl = responseResult.ExportFileUrl;

            if (!string.IsNullOrWhiteSpace(responseResult.Success) && responseResult.Success.ToLower() == "true")
            {
                responseParameter.Success = SuccessEnum.Success;
            }
            else
            {
                responseParameter.Success = SuccessEnum.Failure;
                responseParameter.Errors = new List<string>();
                responseParameter.Errors.Add(responseResult.Message);
            }
        }

        #region Shadow Balance Methods


        /// <summary>
        /// Confirms a shadow-balance hold for the given transaction. NetAmount comes from
        /// CalcNetSettlement with the acquirer fee and MDR value fetched from AMSService. TxnAmount
        /// is the amount as a whole number string, and TxnTypeId is sent unmapped, unlike the other
        /// two shadow calls.
        /// </summary>
        public void ShadowBalanceSucess(Transaction transaction, Merchant currMerchant, int feeAmount, int tipAmount)
        {
            ValidateShadowBalance op = new ValidateShadowBalance();

            AMSService amsOp = new AMSService();

            decimal? MdrValue = amsOp.GetMDRValue(transaction.ID);

            ValidateShadowBalanceReq req = new ValidateShadowBalanceReq()
            {
                CurrentMerchant = currMerchant,
                TxnAmount = Convert.ToInt64(transaction.Amount.GetValueOrDefault()).ToString(),
                TrxnId = transaction.ID,
                TerminalId = Convert.ToString(transaction.TerminalId),
                IsShadowUpdated = true,
                TxnTypeId = transaction.TxnTypeId,
                NetAmount = TransactionManager.CalcNetSettlement(transaction.TxnTypeId, Convert.ToDecimal(transaction.Amount), Convert.ToDecimal(transaction.TipAmount), Convert.ToDecimal(transaction.FeeAmount), amsOp.GetAcquirerFees(Convert.ToDecimal(transaction.Amount), currMerchant.MerchantRefId, currMerchant.BankId, transaction.TxnTypeId, transaction.CurrencyId), MdrValue, currMerchant.BankId.GetValueOrDefault()),
                MDRValue = MdrValue,
                Transaction = transaction,
                CurrencyId = transaction.CurrencyId
            };

            op.ShadowBalanceSuccess(req, true);

        }

        /// <summary>
        /// Asks ValidateShadowBalance to check limits and place a hold, and returns whether it did.
        /// The amount string is empty when Amount is null, and the type is mapped through
        /// GetTransactionType.
        /// </summary>
        public bool ShadowBalanceCheckLimit(Transaction transaction, Merchant currMerchant, decimal terminalId, bool excludeBalanceLimit = true, bool withoutBalanceUpdate = false)
        {
            ValidateShadowBalance op = new ValidateShadowBalance();

            ValidateShadowBalanceReq req = new ValidateShadowBalanceReq()
            {
                CurrentMerchant = currMerchant,
                TxnAmount = transaction.Amount.ToString(),
                TerminalId = Convert.ToString(terminalId),
                TxnTypeId = GetTransactionType(transaction.TxnTypeId),
                CurrencyId = transaction.CurrencyId
            };

            var result = op.ShadowBalanceCheckLimit(req, excludeBalanceLimit, withoutBalanceUpdate);

            return result.IsShadowUpdated;
        }

        /// <summary>
        /// Maps five transaction types to their balance-limit types; any other type, refunds
        /// included, maps to 0.
        /// </summary>
        private int GetTransactionType(int TxnTypeId)
        {
            var result = 0;
            //Transaction type id for Limitation
            if (TxnTypeId == Convert.ToInt32(TransactionType.PreAuthorization))
            {
                result = Convert.ToInt32(BalanceLimitTransactionType.PreAuthorization);
            }
            else if (TxnTypeId == Convert.ToInt32(TransactionType.Verification))
            {
                result = Convert.ToInt32(BalanceLimitTransactionType.Verification);
            }
            else if (TxnTypeId == Convert.ToInt32(TransactionType.OriginalCredit))
            {
                result = Convert.ToInt32(BalanceLimitTransactionType.OriginalCredit);
            }
            else if (TxnTypeId == Convert.ToInt32(TransactionType.Purchase))
            {
                result = Convert.ToInt32(BalanceLimitTransactionType.Purchase);
            }
            else if (TxnTypeId == Convert.ToInt32(TransactionType.Payout))
            {
                result = Convert.ToInt32(BalanceLimitTransactionType.Payout);
            }

            return result;
        }

        /// <summary>
        /// Releases a hold using the same net-settlement calculation as ShadowBalanceSucess, with
        /// the mapped type and the merchant's MerchantRefId converted to decimal.
        /// </summary>
        private void UpdateShadowBalanceFail(Transaction transaction, Merchant currMerchant)
        {
            ValidateShadowBalance op = new ValidateShadowBalance();

            AMSService amsOp = new AMSService();

            decimal? MdrValue = amsOp.GetMDRValue(transaction.ID);

            ValidateShadowBalanceReq req = new ValidateShadowBalanceReq()
            {
                CurrentMerchant = currMerchant,
                TxnAmount = transaction.Amount.GetValueOrDefault().ToString(),
                TrxnId = transaction.ID,
                TerminalId = Convert.ToString(transaction.TerminalId),
                TxnTypeId = GetTransactionType(transaction.TxnTypeId),
                NetAmount = TransactionManager.CalcNetSettlement(transaction.TxnTypeId, Convert.ToDecimal(transaction.Amount), Convert.ToDecimal(transaction.TipAmount), Convert.ToDecimal(transaction.FeeAmount), amsOp.GetAcquirerFees(Convert.ToDecimal(transaction.Amount), currMerchant.MerchantRefId, currMerchant.BankId, transaction.TxnTypeId, transaction.CurrencyId), MdrValue, currMerchant.BankId.GetValueOrDefault()),
                MDRValue = MdrValue,
                Transaction = transaction,
                CurrencyId = transaction.CurrencyId
            };

            op.UpdateShadowBalanceFail(req, Convert.ToDecimal(currMerchant.MerchantRefId));
        }

        /// <summary>
        /// Creates the refund transaction as approved, dated by the bank's time zone through
        /// GetDateTimeZone, with the amount converted by the current decimalFraction. The branch is
        /// taken from the first terminal-merchant record for the node, and the id comes back from
        /// SaveTransaction.
        /// </summary>
        private Transaction StoreTransaction(decimal amount, string mobileNumber, string reference, string senderName, Merchant merchant,
                                        Common.DbPropertyLayer.Terminal terminal,
                                    int TxnTypeId,
                                    long communicationLogId, string SenderSchemeName, long originalTxnId)
        {
            var newTransaction = new Transaction();
            try
            {
                newTransaction.Date = GetDateTimeZone(null, merchant.BankId);
                newTransaction.Amount = Util.AmountConverter.ConvertToPiaster(amount, decimalFraction);
                newTransaction.MerchantId = merchant.MerchantId;
                newTransaction.MerchantRefId = merchant.MerchantRefId;
                newTransaction.TerminalId = terminal.TerminalId;
                newTransaction.TerminalNodeId = terminal.NodeId;
                newTransaction.CurrencyId = 818;
                newTransaction.ResponseCode = (int)EnumPWMSResponseCodes.Approved;
                newTransaction.Mobile = mobileNumber;
                newTransaction.TxnTypeId = TxnTypeId;
                newTransaction.ExternalReceiptNo = reference;
                newTransaction.CardHolderName = senderName;
                newTransaction.TahweelSchemeName = SenderSchemeName;
                newTransaction.AggregatorId = merchant.AggregatorId;
                newTransaction.OriginalTxnId = originalTxnId;

                var merchantBranch = DBHlp.TerminalMerchantDBHelper.GetTerminalMerchantByNodeId(terminal.NodeId).FirstOrDefault();
                if (merchantBranch != null)
                {
                    newTransaction.MerchantBranchId = merchantBranch.MerchantBranchId;
                }

                newTransaction.ID = DBHlp.TransactionDBHelper.SaveTransaction(newTransaction);
            }
            catch (Exception exc)
            {
                LogManager.LogException(exc, 0);
                throw new SOLRANEXBusinessException("Store Transaction ", exc);
            }

            return newTransaction;

        }

        #endregion

        /// <summary>
        /// Writes one log entry when there is an internal request to log or any external request.
        /// Each part is encrypted with RC5DataEncryption or sent as null when blank, together with
        /// the class name, ids and the four timestamps.
        /// </summary>
        protected void LogCommunicationMessage(T request, R response)
        {
            if ((LogRequest && !string.IsNullOrWhiteSpace(InternalRequest)) || !string.IsNullOrWhiteSpace(ExternalRequest))
            {
                // Serializing the response here also stamps InternalResponseLogDateTime through
                // the InternalResponse setter.
                var responseContent = GetResponseForLog(response);
                CurrCommunicationLog = LogManager.LogCommunicationMessage(
                                LogRequest && !string.IsNullOrWhiteSpace(InternalRequest) ? RC5DataEncryption.EncryptData(InternalRequest) : null,
                                LogRequest && !string.IsNullOrWhiteSpace(responseContent) ? RC5DataEncryption.EncryptData(responseContent) : null,
                                !string.IsNullOrWhiteSpace(ExternalRequest) ? RC5DataEncryption.EncryptData(ExternalRequest) : null,
                                !string.IsNullOrWhiteSpace(ExternalResponse) ? RC5DataEncryption.EncryptData(ExternalResponse) : null,
                                TransactionLogId, CommunicationLogTerminalNodeId,
                                requestMerchant != null ? (int?)requestMerchant.MerchantRefId : null,
                                (int?)MessageTypeId, (int?)MessageFormatId,
                                0, DateTime.Now.ToString(), 0, RC5DataEncryption.EncryptData(GetType().Name),
                                InternalRequestLogDateTime, InternalResponseLogDateTime,
                                ExternalRequestLogDateTime, ExternalResponseLogDateTime, PWMSTxnId);
            }
        }

        /// <summary>
        /// Serializes the full response to JSON and keeps it in InternalResponse; derived classes
        /// may override what is logged.
        /// </summary>
        protected virtual string GetResponseForLog(R responseParameter)
        {
            InternalResponse = JsonConvert.SerializeObject(responseParameter);
            return InternalResponse;
        }


    }

}
