/*
 * Captures a previously authorised transaction. It finds the original by ID, or else by network
 * reference and terminal, and checks its type and that it was not captured before. It also checks
 * that the requested amount fits within the original's amount plus tip plus fee, and that the
 * merchant and terminal are active. It then builds an ExecuteTransactionReq from the request and
 * the original, adjusts it for the host's message format (for MeezaHost it fetches card data from
 * the tokenization service), and sends it through ExecuteTransaction. On approval it marks the
 * original captured and saves it, while every failure is thrown inside one try and turned by its
 * catch into a Failed response with a logged error ticket.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.CubeMessages;
using Common.Message.Framework.core;
using Common.Message.IntegrationMessages.Tokenization;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Security;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Framework.Core
{
    /// <summary>
    /// Generic base so concrete capture operations can use request and response types derived from
    /// the base capture messages; R needs a parameterless constructor because a fresh one is built
    /// on each call.
    /// </summary>
    public class CaptureTransactionBase<T, R> : SOLRANEXOperationBase<T, R>
                    where T : CaptureTransactionBaseReq, new()
                    where R : CaptureTransactionBaseRes, new()
    {
        /// <summary>
        /// Card data returned by the tokenization service, set only in the MeezaHost branch and
        /// never reset by other paths, so on a reused instance it can still hold the value from an
        /// earlier request.
        /// </summary>
        public CardTokens cardToken;
        /// <summary>
        /// Returns a populated response rather than throwing: validation, host and tokenization
        /// failures all raise exceptions that the outer catch logs and converts into a Failed
        /// response.
        /// </summary>
        public override R ExecuteOperation(T requestParameter)
        {
            R response = new R();
            try
            {
                Transaction originalTransaction = null;
                // A TransactionId of zero or less skips the ID lookup; the network reference is
                // then tried, and if both are missing or match nothing the request is rejected as
                // invalid.
                if (requestParameter.TransactionId > 0)
                {
                    originalTransaction = TransactionDBHelper.GetTransaction(requestParameter.TransactionId);
                }
                if (originalTransaction == null && !string.IsNullOrWhiteSpace(requestParameter.NetworkReference))
                {
                    // The RRN lookup is limited to the request's terminal; the two remaining
                    // filters are passed as null.
                    originalTransaction = TransactionDBHelper.GetTransactionByRRN(requestParameter.NetworkReference, requestParameter.TerminalId, null, null);
                }
                if (originalTransaction == null)
                {
                    response.Message = MwServerConstants.InvalidRequest;
                    throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
                }
                // Only originals with type 23 or 33 may be captured; any other type is refused.
                if (originalTransaction.TxnTypeId != 23 && originalTransaction.TxnTypeId != 33)
                {
                    response.Message = MwServerConstants.InvalidCapterRequestForOriginalTransaction;
                    throw new SOLRANEXBusinessException(MwServerConstants.InvalidCapterRequestForOriginalTransaction);
                }
                // An existing capture count above zero for the original blocks another capture.
                if (TransactionDBHelper.GetCountCapturedOfTransaction(originalTransaction.ID) > 0)
                {
                    response.Message = MwServerConstants.TransactionAlreadyCaptured;
                    throw new SOLRANEXBusinessException(MwServerConstants.TransactionAlreadyCaptured);
                }
                // Missing amounts count as zero, and the capture may be smaller than the total but
                // not larger: with Amount 100, Tip 10 and no Fee the limit is 110, so 110 passes
                // and 120 is rejected.
                if (originalTransaction.Amount.GetValueOrDefault() + originalTransaction.TipAmount.GetValueOrDefault() + originalTransaction.FeeAmount.GetValueOrDefault() < requestParameter.Amount)
                {
                    response.Message = MwServerConstants.InvalidTransactionCaptureAmount;
                    throw new SOLRANEXBusinessException(MwServerConstants.InvalidTransactionCaptureAmount);
                }
                // Merchant and terminal come from the original transaction, not the request; only
                // a missing terminal is rejected here.
                var merchant = MerchantDBHelper.GetMerchant((long)originalTransaction.MerchantRefId.GetValueOrDefault(), false);
                var terminal = TerminalDBHelper.GetTerminal(originalTransaction.TerminalNodeId.GetValueOrDefault());
                if (terminal == null)
                {
                    response.Message = MwServerConstants.InvalidTerminal;
                    throw new SOLRANEXBusinessException(MwServerConstants.InvalidTerminal);
                }
                // The channel checked for activity is the one configured in the cached transaction
                // types for the original's type.
                var channel = CacheManager.Instance.TransactionTypesList.Where(x => x.TransactionTypeId == originalTransaction.TxnTypeId).FirstOrDefault().TransactionChannel;
                if (!(new CheckActivityMerchantAndTerminal().ExecuteOperation(new CheckActivityMerchantAndTerminalReq() { CurrentMerchant = merchant, CurrentTerminal = terminal, CheckForChannel = (TransactionChannel)channel })).IsValid)
                {
                    response.Message = MwServerConstants.InActiveMerchantOrTerminal;
                    // The response message and the exception text differ here: the exception
                    // carries the English merchant-inactive text, which the catch puts into
                    // Errors.
                    throw new SOLRANEXBusinessException(GetErrorMessage(ErrorMessagesEnum.MerchantInactive, CUBELang.english));
                }
                var refundDetails = new RefundTransactionDetails();
                // The host record supplies HostId for the request, while the running communicator
                // with the same HostRefId decides the message-format adjustments below.
                var host = HostsDBHelper.GetHost((Int64)originalTransaction.HostRefId.GetValueOrDefault());
                var hostCommunicator = MWServer.Instance.HostsFactory.HostsList.FirstOrDefault(x => x.HostRefId == originalTransaction.HostRefId);
                // Card, email and 3-D Secure fields come from the request; terminal, merchant,
                // RRN, currency and entry mode come from the original. The timestamp is local time
                // as yyMMddHHmmss. A blank STAN becomes a random one: Next(0, 9999) gives 0 to
                // 9998 and D4 pads it, so 42 becomes "0042". The entry mode is padded to three
                // digits, so method 5 gives "005". Processing code and message type default to the
                // capture values and are replaced for MeezaHost.
                ExecuteTransactionReq executeRequest = new ExecuteTransactionReq
                {
                    OriginalTransactionId = originalTransaction.ID,
                    PAN = requestParameter.PAN,
                    cvv2 = requestParameter.CVV2,
                    DateExpiration = requestParameter.ExpiryDate,
                    DateTimeLocalTrxn = DateTime.Now.ToString("yyMMddHHmmss"),
                    AmountTrxn = Convert.ToInt64(requestParameter.Amount).ToString(),
                    SystemTraceNr = !string.IsNullOrWhiteSpace(requestParameter.STAN) ? requestParameter.STAN : new Random().Next(0, 9999).ToString("D4"),
                    CardAcceptorTerminalID = Convert.ToString(originalTransaction.TerminalId),
                    CardAcceptorIDcode = Convert.ToString(originalTransaction.MerchantId),
                    TransactionNo = Convert.ToString(originalTransaction.RRN),
                    CurrencyCodeTrxn = Convert.ToString(originalTransaction.CurrencyId),
                    HostID = (Int32)host.HostId,
                    ProcessingCode = MiGSConstants.saleCapture,
                    MessageTypeID = MiGSConstants.MTID,
                    IsWebRequest = true,
                    email = !string.IsNullOrWhiteSpace(requestParameter.email) ? requestParameter.email : originalTransaction.Email,
                    NotifyOrderPayment = requestParameter.NotifyOrderPayment,
                    OrderId = requestParameter.OrderId,
                    MerchantReference = requestParameter.MerchantReference,
                    IsNotify = requestParameter.IsNotify,
                    MobileNo = requestParameter.MobileNo,
                    vpc_VerType = requestParameter.VerType,
                    vpc_VerToken = requestParameter.VerToken,
                    vpc_3DSXID = requestParameter.ThreeDSXID,
                    vpc_3DSECI = requestParameter.ThreeDSECI,
                    vpc_3DSenrolled = requestParameter.ThreeDSenrolled,
                    vpc_3DSstatus = requestParameter.ThreeDSstatus,
                    MotoFlag = requestParameter.MotoFlag,
                    ICCardSystemRelatedData = requestParameter.ICCardSystemRelatedData,
                    Track2Data = requestParameter.Track2Data,
                    PinBlock = requestParameter.PinBlock,
                    POSEntryMode = Convert.ToString(originalTransaction.TransactionMethodId).PadLeft(3, '0'),
                    FingerPrintReference = requestParameter.FingerPrintReference
                };
                // With no running communicator for the host the request is sent as built;
                // otherwise the message format decides which fields of the original replace or
                // fill in request values.
                if (hostCommunicator != null)
                {
                    if (hostCommunicator.MessageFormat == MessageFormat.MPGS)
                    {
                        // MPGS captures take the order ID and auth code stored with the original's
                        // MPGS record; if none exists the request is sent without them.
                        var mpgsTransaction = MPGSTransactionDBHelper.GetMPGSTransactionByOriginalTrxn(originalTransaction.ID);
                        if (mpgsTransaction != null)
                        {
                            executeRequest.MPGSOrderId = mpgsTransaction.OrderId;
                            executeRequest.AuthCode = mpgsTransaction.AuthCode;
                            executeRequest.TransactionNo = Convert.ToString(originalTransaction.RRN);
                            // A PAN given in the request wins; otherwise the card number stored on
                            // the original is used.
                            executeRequest.PAN = string.IsNullOrWhiteSpace(executeRequest.PAN) ? originalTransaction.CardNo : executeRequest.PAN;
                            executeRequest.CardHolderName = originalTransaction.CardHolderName;
                        }

                    }
                    else if (hostCommunicator.MessageFormat == MessageFormat.BrazilOmnicanal || hostCommunicator.MessageFormat == MessageFormat.ConfigurableApi)
                    {
                        // These formats reference the original by its external receipt number
                        // instead of its RRN.
                        executeRequest.TransactionNo = Convert.ToString(originalTransaction.ExternalReceiptNo);
                        executeRequest.PAN = string.IsNullOrWhiteSpace(executeRequest.PAN) ? originalTransaction.CardNo : executeRequest.PAN;
                        executeRequest.CardHolderName = originalTransaction.CardHolderName;
                    }
                    else if (hostCommunicator.MessageFormat == MessageFormat.MeezaHost)
                    {
                        // MeezaHost uses its own message type and processing code and, below,
                        // takes PAN and expiry from the tokenization service instead of the
                        // request.
                        executeRequest.TransactionNo = originalTransaction.ExternalReceiptNo;
                        executeRequest.MessageTypeID = MiGSConstants.MeezaTID;
                        executeRequest.ProcessingCode = MiGSConstants.MeezaCapture;
                        // Any failure inside this block, including the system exceptions thrown
                        // within it, is rewrapped as a SOLRANEXSystemException with the same
                        // message, and that message is put on the response.
                        try
                        {
                            GetPaymentTokenReq PaymnetTokenRequest = new GetPaymentTokenReq();
                            string DateTimeLocalTrxn = DateTime.Now.ToString("yyMMddHHmmss");
                            Dictionary<string, string> RequestParameters = new Dictionary<string, string>();
                            // The hash input is the message type and local timestamp joined by
                            // ComposeData; the same timestamp is sent in the token request itself.
                            RequestParameters.Add(MwServerConstants.MessageTypeID, Common.Constants.MiGSConstants.MTID);
                            RequestParameters.Add(MwServerConstants.DateTimeLocalTrxn, DateTimeLocalTrxn);
                            string dataToCreateHash = ComposeData(RequestParameters);
                            string SecureHashValue = string.Empty;
                            try
                            {
                                // Signed with the tokenization secret key; any failure here is
                                // reported as a hash-generation error.
                                SecureHashValue = SecureHash.GenerateSecureHash(dataToCreateHash, MwServerConstants.TokenizationSecretKey);
                            }
                            catch (Exception)
                            {
                                response.Message = MwServerConstants.ErrorWhileGenerateSecureHash;
                                throw new SOLRANEXSystemException(MwServerConstants.ErrorWhileGenerateSecureHash);
                            }
                            // The token is looked up for the original first, then for that
                            // transaction's own original when its OriginalTxnId is positive; if
                            // neither has one the capture fails with RequestTokenNotFound.
                            TransactionsToken transactionToken = TransactionsTokenDBHelper.GetTransactionsToken(originalTransaction.ID);
                            if (transactionToken == null)
                            {
                                if (originalTransaction.OriginalTxnId != null)
                                {
                                    if (originalTransaction.OriginalTxnId > 0)
                                    {
                                        transactionToken = TransactionsTokenDBHelper.GetTransactionsToken((Int64)originalTransaction.OriginalTxnId);

                                    }
                                }
                                if (transactionToken == null)
                                {
                                    response.Message = MwServerConstants.RequestTokenNotFound;
                                    throw new SOLRANEXSystemException(MwServerConstants.RequestTokenNotFound);
                                }
                            }

                            List<string> Tokens = new List<string>();
                            Tokens.Add(transactionToken.Token);
                            PaymnetTokenRequest.SecureHash = SecureHashValue;
                            PaymnetTokenRequest.Tokens = Tokens;
                            PaymnetTokenRequest.MessageTypeID = MiGSConstants.MTID;
                            PaymnetTokenRequest.DateTimeLocalTrxn = DateTimeLocalTrxn;
                            var paymentTokenResponse = TokenizationCommunicator.Instance.SendRequest<GetPaymentTokenRes>(
                                PaymnetTokenRequest,
                                TokenizationCommunicatorActions.GetPaymentTokenApi,
                                CUBELang.english);
                            // The reply must contain the exact token that was asked for; a null
                            // reply, a null list or a list without that token is treated as a
                            // request error.
                            if (paymentTokenResponse == null || paymentTokenResponse.PaymentTokenList == null || !paymentTokenResponse.PaymentTokenList.Any(x => x.Token == transactionToken.Token))
                            {
                                response.Message = MwServerConstants.RequestError;
                                throw new SOLRANEXSystemException(MwServerConstants.RequestError);
                            }
                            cardToken = paymentTokenResponse.PaymentTokenList.Where(x => x.Token == transactionToken.Token).FirstOrDefault();
                            // The matched token overrides the request's PAN and expiry date.
                            if (cardToken != null)
                            {
                                executeRequest.DateExpiration = cardToken.ExpDate;
                                executeRequest.PAN = cardToken.CardNumber;

                            }
                        }
                        catch (Exception x)
                        {
                            response.Message = x.Message;
                            throw new SOLRANEXSystemException(x.Message);
                        }


                    }
                };
                ExecuteTransaction executeTransaction = new ExecuteTransaction();
                executeTransaction.AllowAnonymous = true;
                ExecuteTransactionRes res = executeTransaction.ExecuteOperation(executeRequest);
                // A null result is treated as a connection failure; the Error status set here is
                // replaced by Failed in the catch.
                if (res == null)
                {
                    response.Message = MwServerConstants.ServerConnectionError;
                    response.Success = SuccessEnum.Error;
                    response.ErrorTicket = "";

                    throw new SOLRANEXBusinessException(MwServerConstants.ServerConnectionError);
                }
                // A non-blank MWActionCode fails the capture with MWMessage before the host action
                // code is looked at.
                if (!string.IsNullOrWhiteSpace(res.MWActionCode))
                {
                    response.Message = res.MWMessage;
                    response.Success = SuccessEnum.Failed;
                    throw new SOLRANEXBusinessException(res.MWMessage);
                }
                // Only the action code "00" counts as approval; any other code fails with the host
                // message, or with "Error" when that message is blank.
                if (res.ActionCode != "00")
                {
                    response.Success = SuccessEnum.Failed;
                    var errorMessage = res.Message;
                    if (string.IsNullOrWhiteSpace(errorMessage))
                    {
                        errorMessage = "Error";
                    }
                    response.Message = errorMessage;
                    throw new SOLRANEXBusinessException(errorMessage);
                }
                // The original is flagged captured and saved only after approval, so a failed or
                // rejected capture leaves it unflagged.
                if (res.ActionCode == "00" && originalTransaction != null)
                {
                    originalTransaction.IsCaptured = true;
                    TransactionDBHelper.SaveTransaction(originalTransaction);

                }
                // The host's retrieval reference becomes the receipt number and its transaction
                // number the network reference; the merchant reference is echoed from the request.
                response.Message = res.Message;
                response.AuthCode = res.ApprovalCode;
                response.ReceiptNumber = res.RetrievalRefNr;
                response.MerchantReference = requestParameter.MerchantReference;
                response.NetworkReference = res.TransactionNo;
                response.SystemReference = res.SystemReference;
                response.Success = SuccessEnum.Success;

                return response;
            }
            catch (Exception ex)
            {
                // The ticket number from logging is formatted into ErrorTicket; Message is not
                // cleared here, so a message set before the throw is still returned.
                long TicketID = LogManager.LogException(ex);
                response.Success = SuccessEnum.Failed;
                response.Errors = new List<string> { ex.Message };
                response.ErrorTicket = string.Format(MwServerConstants.ErrorTicketFormat, TicketID);

                return response;
            }
        }
        /// <summary>
        /// Builds the text to hash from pairs sorted by key, written as key=value and joined by
        /// '&amp;': keys A and B with values 1 and 2 give "A=1&amp;B=2". A null or empty dictionary
        /// gives an empty string.
        /// </summary>
        private string ComposeData(Dictionary<string, string> requestParameters)
        {
            if (requestParameters == null)
            {
                return string.Empty;
            }
            string str = string.Empty;
            requestParameters = (from pair in requestParameters
                                 orderby pair.Key
                                 select pair).ToDictionary(pair => pair.Key, pair => pair.Value);
            foreach (KeyValuePair<string, string> pair in requestParameters)
            {
                str = str + $"{pair.Key}={pair.Value}" + "&";
            }
            // The loop leaves a trailing '&', which Trim removes; Trim also strips an '&' at the
            // start of the first key or at the end of the last value.
            return str.Trim(new char[] { '&' });
        }

    }

}
