/*
 * Decides whether a merchant may take a transaction of the requested amount, and reports the
 * result as flags on the response. ValidateRequest checks required fields. BeforeExecute fills the
 * internal request and, when enabled by configuration, verifies a secure hash. Execute then loads
 * the merchant and terminal and switches to the merchant linked to the terminal. For limit types 1
 * and 3 it checks any QR order through the invoice cloud service, runs a shadow-balance check and
 * marks the order paid once its last allowed payment arrives. The fields carry state between these
 * calls, so isRequestValid must be set before Execute reads it. Every failure in Execute is
 * caught, turned into a Failure response and logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Transactions;
using Common.DbPropertyLayer;
using Common.Constants;
using Common.Message.Framework.core;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.HostsCommunicatorEngine;

using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using Common.Exceptions;
using Common.Message.PWMSMessages;
using SOLRANEX.Utilities;
using Common.Message.BalanceManagement;
using SOLRANEX.Security;
using Common.Message.IntegrationMessages.Invoice;

namespace SOLRANEX.PWMSManagement
{
    #region CheckMerchantLimit
    
    /// <summary>
    /// Closes the generic operation over CheckMerchantLimitReq and CheckMerchantLimitRes, so
    /// callers can use it without type arguments.
    /// </summary>
    public class CheckMerchantLimit : CheckMerchantLimit<CheckMerchantLimitReq, CheckMerchantLimitRes>
    {
    }

    public class CheckMerchantLimit<T, R> : CubeOperationBase<T, R>
        where T : CheckMerchantLimitReq, new()
        where R : CheckMerchantLimitRes, new()
    {
        #region CubeOperationBase Members

        /// <summary>
        /// Collects timestamped trace lines from each step; Execute copies its text into the
        /// response's MessageToBeLogged.
        /// </summary>
        StringBuilder messageToBeLogged = new StringBuilder();
        /// <summary>
        /// Id of the communication log saved by SaveCommunicationLogsAndExceptionLogs in Execute;
        /// until then it keeps its default of zero, which is what BeforeExecute passes to the hash
        /// check.
        /// </summary>
        long currCommunicationLog;
        /// <summary>
        /// Set by ValidateRequest and possibly cleared by BeforeExecute; Execute refuses the
        /// request with InvalidRequest while it is false.
        /// </summary>
        bool isRequestValid;
        /// <summary>
        /// Last exception caught by either validation helper, passed on as the inner exception when
        /// Execute rejects the request.
        /// </summary>
        Exception validationEx;
        /// <summary>
        /// Loaded in Execute and possibly replaced by the terminal's merchant;
        /// FillCommunicationLogObj reads it, so the log records the final merchant, or null if
        /// loading never happened.
        /// </summary>
        Merchant merchant;

        public override CommunicationLog FillCommunicationLogObj(T request)
        {
            CommunicationLog communicationLog = new CommunicationLog();

            // The null-conditional access lets a failure raised before the merchant is loaded
            // still produce a log entry.
            communicationLog.MerchantRefId = merchant?.MerchantRefId;
            communicationLog.RequestDateTime = request.DateTimeLocalTrxn;

            return communicationLog;
        }

        protected override void ValidateRequest(T requestParameter)
        {
            messageToBeLogged.AppendLine(string.Format("Cube: Before ValidateRequiredFields {0} ", DateTime.Now));
            // Only records the outcome; a missing field does not throw here but leaves
            // isRequestValid false for Execute to reject.
            isRequestValid = ValidateRequiredFields(requestParameter);
            messageToBeLogged.AppendLine(string.Format("Cube: After ValidateRequiredFields and isRequestValid = {0} at {1} ", isRequestValid, DateTime.Now));
        }

        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            // Any exception here clears isRequestValid and is kept in ListExceptionDetails, so
            // Execute reports it as an invalid request instead of it escaping.
            try
            {
                if (isRequestValid)
                {
                    messageToBeLogged.AppendLine(string.Format("Cube: Before FillInternalRequest {0} ", DateTime.Now));
                    FillInternalRequest(requestParameter);
                    messageToBeLogged.AppendLine(string.Format("Cube: After FillInternalRequest {0} ", DateTime.Now));
                    // The secure hash is checked only when this configuration flag is on, the same
                    // flag that makes SecureHash a required field.
                    if (SysConfigurationManager.GetConfParamBool(ConfParameterConstants.SecureHashEnabled))
                    {
                        isRequestValid = ValidateRequestSecureHash(requestParameter, currCommunicationLog);
                    }
                }
            }
            catch (Exception ex)
            {
                this.ListExceptionDetails.Add(new ExceptionDetails(ex));
                isRequestValid = false;
            }
        }


        protected override void Execute(T requestParameter, R responseParameter)
        {
            try
            {
                if (isRequestValid == false)
                {
                    // validationEx carries the underlying cause, such as the list of missing
                    // fields or a hash mismatch.
                    throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest, validationEx);
                }
                messageToBeLogged.AppendLine(string.Format("Cube: Before Fetching Merchant at Cube {0} ", DateTime.Now));
                // Math.Floor drops any fractional part of the id, so 1234.7 looks up merchant
                // 1234.
                merchant = MerchantDBHelper.GetMerchantByMerchantId(Math.Floor(requestParameter.MerchantId));
                messageToBeLogged.AppendLine(string.Format("Cube: After Fetching Merchant at Cube {0} ", DateTime.Now));
                if (merchant == null)
                {
                    throw new SOLRANEXSystemException(MwServerConstants.InvalidMerchantId);
                }
                responseParameter.IsSVAAcc = merchant.IsSVAAccount;
                responseParameter.IsCheckBalanceBACC = SysConfigurationManager.GetConfParamBool(ConfParameterConstants.CheckBalanceForBACC);
                // Picks the transaction type whose processing code matches the one derived from
                // the service code and whose message type is MT700; its TransactionTypeId drives
                // the invoice, payment and limit branches below.
                TransactionTypes transactionTypes = CacheManager.Instance.TransactionTypesList.FirstOrDefault(x => x.ProcessingCode == TransactionTypeUtility.GetProcessingCode(requestParameter.ServiceCode).ToString()
                && x.MessageTypeID == MessageTypeConstants.MT700.ToString());
                FetchMerchantChannel fetchMerchantChannel = new FetchMerchantChannel();
                messageToBeLogged.AppendLine(string.Format("Cube: Before fetching merchantChannel {0} ", DateTime.Now));
                // The channel result supplies IsPresentment, used to require a reference number
                // for invoice and payment transactions.
                FetchMerchantChannelRes fetchMerchantChannelRes = fetchMerchantChannel.ExecuteOperation(new FetchMerchantChannelReq { Merchant = merchant });
                messageToBeLogged.AppendLine(string.Format("Cube: After fetching merchantChannel {0} ", DateTime.Now));
                if (transactionTypes.TransactionTypeId == (int)TransactionTypeKeyValues.Invoice ||
                    transactionTypes.TransactionTypeId == (int)TransactionTypeKeyValues.Payment)
                {
                    // An invoice or payment on a presentment channel without RefNumber is refused.
                    // Both flags are set false first, then the throw sends control to the catch,
                    // which marks the response as Failure.
                    if (string.IsNullOrEmpty(requestParameter.RefNumber) && fetchMerchantChannelRes.IsPresentment)
                    {
                        responseParameter.IsValidMerchantBalanceLimit = false;
                        responseParameter.IsValidTransaction = false;
                        throw new SOLRANEXSystemException(MwServerConstants.TransactionError);
                    }
                }
                messageToBeLogged.AppendLine(string.Format("Cube: Before fetching terminal {0} ", DateTime.Now));
                // A missing TerminalId becomes zero through GetValueOrDefault and is looked up as
                // terminal 0.
                Terminal terminal = TerminalDBHelper.GetTerminalByTerminalId((decimal)requestParameter.TerminalId.GetValueOrDefault());
                messageToBeLogged.AppendLine(string.Format("Cube: After fetching terminal {0} ", DateTime.Now));
                if (terminal != null)
                {
                    messageToBeLogged.AppendLine(string.Format("Cube: Before fetching terminalMerchant {0} ", DateTime.Now));
                    TerminalMerchant terminalMerchant = TerminalMerchantDBHelper.GetTerminalMerchantByNodeId(terminal.NodeId, merchant.MerchantRefId);
                    messageToBeLogged.AppendLine(string.Format("Cube: After fetching terminalMerchant {0} ", DateTime.Now));
                    // When the terminal is linked to a different merchant reference, the
                    // terminal's merchant is used for the rest of the checks.
                    if (merchant.MerchantRefId != terminalMerchant.MerchantRefId)
                    {
                        merchant = MerchantDBHelper.GetMerchant(terminalMerchant.MerchantRefId);
                    }
                }
                // Total to check against limits, for example 100 + 2.5 fee + 0 tip = 102.5.
                decimal amount = requestParameter.AmountTrxn + requestParameter.FeeAmount + requestParameter.TipAmount;
                OrderDetailsInqExternalRes orderDetailsInqExternalRes = null;
                // Only limit types 1 and 3 are checked. Any other value skips straight to Success,
                // leaving the limit flags unset.
                if (requestParameter.MerchantLimitType == 3 || requestParameter.MerchantLimitType == 1)
                {
                    if (!string.IsNullOrEmpty(requestParameter.RefNumber))
                    {
                        messageToBeLogged.AppendLine(string.Format("Cube: Before fetching qROrder {0} ", DateTime.Now));
                        // RefNumber must parse as a long; a non-numeric value throws
                        // FormatException, which the outer catch turns into a failure.
                        QROrder order = QROrderDBHelper.GetQROrder(long.Parse(requestParameter.RefNumber));
                        messageToBeLogged.AppendLine(string.Format("Cube: After fetching qROrder {0} ", DateTime.Now));

                        if (order != null && !string.IsNullOrWhiteSpace(order.OrderId))
                        {
                            long orderId = 0;
                            // A numeric order id is sent as OrderId and anything else as POID, so
                            // "5001" becomes OrderId 5001 while "PO-7" goes in POID.
                            bool shouldCallOrderDetailsInqWithId = long.TryParse(order.OrderId, out orderId);
                            OrderDetailsInqExternalReq orderDetailsInqReq = new OrderDetailsInqExternalReq();
                            if (shouldCallOrderDetailsInqWithId)
                            {
                                orderDetailsInqReq.OrderId = orderId;
                            }
                            else
                            {
                                orderDetailsInqReq.POID = order.OrderId;
                            }
                            // ExternalRequest and ExternalResponse keep the JSON of the inquiry
                            // sent to the invoice cloud service and its reply.
                            ExternalRequest = JsonConvert.SerializeObject(orderDetailsInqReq);
                            messageToBeLogged.AppendLine(string.Format("Cube: Before Calling OrderDetailsInq Service {0} ", DateTime.Now));
                            orderDetailsInqExternalRes = InvoiceCloudCommunicator.Instance.SendRequest<OrderDetailsInqExternalRes>(orderDetailsInqReq, InvoiceCloudCommunicatorServices.OrderDetailsInq, this.RequestLanguage);
                            messageToBeLogged.AppendLine(string.Format("Cube: After Calling OrderDetailsInq Service {0} ", DateTime.Now));
                            ExternalResponse = JsonConvert.SerializeObject(orderDetailsInqExternalRes);
                            // The order is rejected only when the inquiry succeeds and reports a
                            // status other than Open or TimedOut. A null or unsuccessful inquiry
                            // lets processing continue, and the status name is placed into the
                            // error text.
                            if (orderDetailsInqExternalRes != null && orderDetailsInqExternalRes.Success && orderDetailsInqExternalRes.OrderStatusId != (int)OrderPaymentStatus.Open && orderDetailsInqExternalRes.OrderStatusId != (int)OrderPaymentStatus.TimedOut)
                            {
                                responseParameter.IsOrderValid = false;
                                throw new SOLRANEXSystemException(string.Format(MwServerConstants.InvalidOrder, ((OrderPaymentStatus)orderDetailsInqExternalRes.OrderStatusId).ToString()));
                            }
                        }
                    }

                    messageToBeLogged.AppendLine(string.Format("Cube: Before fetching terminalMerchant {0} ", DateTime.Now));
                    // The terminal-to-merchant link is read again using the possibly replaced
                    // merchant, and a missing link is a business error.
                    TerminalMerchant terminalMerchant = TerminalMerchantDBHelper.GetTerminalMerchantByNodeId(terminal.NodeId, merchant.MerchantRefId);
                    messageToBeLogged.AppendLine(string.Format("Cube: After fetching terminalMerchant {0} ", DateTime.Now));
                    if (terminalMerchant == null)
                    {
                        throw new SOLRANEXBusinessException(MwServerConstants.TerminalNotMerchant);
                    }
                    if (merchant.MerchantRefId != terminalMerchant.MerchantRefId)
                    {
                        merchant = MerchantDBHelper.GetMerchant(terminalMerchant.MerchantRefId);
                        if (merchant == null)
                        {
                            throw new SOLRANEXBusinessException(MwServerConstants.MerchantNotExistsError);
                        }
                    }
                    // The result starts as a new instance, so if neither method branch below runs,
                    // its Success keeps its default and the else branch sets the limit flags.
                    ValidateShadowBalance validateShadowBalance = new ValidateShadowBalance();
                    ValidateShadowBalanceRes validateShadowBalanceRes = new ValidateShadowBalanceRes();
                    responseParameter.IsValidTransaction = true;
                    // When the paid amount differs from the original, an invoice or payment is
                    // valid only for a merchant that is not presentment.
                    if (!requestParameter.SameAmount)
                    {
                        if (transactionTypes.TransactionTypeId == (int)TransactionTypeKeyValues.Payment ||
                            transactionTypes.TransactionTypeId == (int)TransactionTypeKeyValues.Invoice)
                        {
                            responseParameter.IsValidTransaction = !merchant.IsPresentment;
                        }
                    }
                    if (responseParameter.IsValidTransaction.GetValueOrDefault())
                    {
                        // Gets the decimal fraction for the EGP currency code; ConvertToPiaster
                        // uses it to turn the amount into the string passed as TxnAmount.
                        int decimalFraction = CurrencyManagement.GetDecimalFraction(Convert.ToInt32(SOLRANEXConstants.EGPCurrencyCode));
                        // Fulfillment uses ShadowBalanceFail with IsShadowUpdated set, and
                        // initiation uses ShadowBalanceCheckLimit with both flags false. Any other
                        // MethodId runs neither and keeps the default result.
                        if ((MethodIdEnum)requestParameter.MethodId == MethodIdEnum.PWMSMethodFulfillment)
                        {
                            validateShadowBalanceRes = validateShadowBalance.ShadowBalanceFail(new ValidateShadowBalanceReq
                            {
                                CurrentMerchant = merchant,
                                TxnAmount = AmountConverter.ConvertToPiaster(amount, decimalFraction).ToString(),
                                TerminalId = requestParameter.TerminalId.ToString(),
                                TxnTypeId = transactionTypes.TransactionTypeId,
                                IsShadowUpdated = true,
                                CurrencyId = Convert.ToInt32(SOLRANEXConstants.EGPCurrencyCode)
                            });
                        }
                        else if ((MethodIdEnum)requestParameter.MethodId == MethodIdEnum.PWMSMethodInitiation)
                        {
                            messageToBeLogged.AppendLine(string.Format("Cube: Before validate ShadowBalanceCheckLimit {0} ", DateTime.Now));
                            validateShadowBalanceRes = validateShadowBalance.ShadowBalanceCheckLimit(new ValidateShadowBalanceReq
                            {
                                CurrentMerchant = merchant,
                                TxnAmount = AmountConverter.ConvertToPiaster(amount, decimalFraction).ToString(),
                                TerminalId = requestParameter.TerminalId.ToString(),
                                TxnTypeId = transactionTypes.TransactionTypeId,
                                CurrencyId = Convert.ToInt32(SOLRANEXConstants.EGPCurrencyCode)
                            }, false, false);
                            messageToBeLogged.AppendLine(string.Format("Cube: After validate ShadowBalanceCheckLimit {0} ", DateTime.Now));
                        }
                    }
                    // On success all four validity flags are set true, including IsOrderValid.
                    if (validateShadowBalanceRes.Success)
                    {
                        responseParameter.IsValidTransaction = true;
                        responseParameter.IsValidMerchantBalanceLimit = true;
                        responseParameter.IsValidTransactionLimit = true;
                        responseParameter.IsOrderValid = true;

                        if (orderDetailsInqExternalRes != null)
                        {
                            int maxNumberOfPayment = orderDetailsInqExternalRes.MaxNumberOfPayment;
                            // The count is raised only on the local copy of the inquiry reply. For
                            // example, with MaxNumberOfPayment 3 and NumberOfPayment 2, it becomes
                            // 3, equals the maximum and the order is set to Paid.
                            orderDetailsInqExternalRes.NumberOfPayment++;
                            if (maxNumberOfPayment == orderDetailsInqExternalRes.NumberOfPayment)
                            {
                                CancelPaymentOrderExReq cancelPaymentOrderExReq = new CancelPaymentOrderExReq() { OrderId = orderDetailsInqExternalRes.Id, Status = OrderPaymentStatus.Paid };
                                string cancelPaymentOrderExStr = JsonConvert.SerializeObject(cancelPaymentOrderExReq);
                                // The first free slot keeps the status-change request.
                                // ExternalRequest already holds the inquiry JSON set above, so
                                // this request goes to AdditionalExternalRequest.
                                if (string.IsNullOrWhiteSpace(ExternalRequest))
                                {
                                    ExternalRequest = cancelPaymentOrderExStr;
                                }
                                else
                                {
                                    AdditionalExternalRequest = cancelPaymentOrderExStr;
                                }
                                messageToBeLogged.AppendLine(string.Format("Cube: Before calling ChangePaymentOrderStatus {0} ", DateTime.Now));
                                CancelPaymentOrderExRes cancelPaymentOrderExRes = InvoiceCloudCommunicator.Instance.SendRequest<CancelPaymentOrderExRes>(cancelPaymentOrderExReq, InvoiceCloudCommunicatorServices.CancelPaymentOrderEx, this.RequestLanguage);
                                messageToBeLogged.AppendLine(string.Format("Cube: After calling ChangePaymentOrderStatus {0} ", DateTime.Now));
                                string cancelPaymentOrderExResStr = JsonConvert.SerializeObject(cancelPaymentOrderExRes);
                                // The reply goes into ExternalResponse only when that slot is
                                // empty and the request was stored in ExternalRequest; otherwise
                                // it is paired with the additional slot.
                                if (string.IsNullOrWhiteSpace(ExternalResponse) && cancelPaymentOrderExStr == ExternalRequest)
                                {
                                    ExternalResponse = cancelPaymentOrderExResStr;
                                }
                                else
                                {
                                    AdditionalExternalResponse = cancelPaymentOrderExResStr;
                                }
                                // A failed status change becomes a business exception carrying the
                                // service's message, and the catch turns it into a Failure
                                // response.
                                if (!cancelPaymentOrderExRes.Success)
                                {
                                    throw new SOLRANEXBusinessException(cancelPaymentOrderExRes.Message);
                                }
                            }
                        }

                        
                    }
                    else
                    {
                        // A balance shortfall clears only IsValidMerchantBalanceLimit. Any other
                        // limit failure clears IsValidTransactionLimit and passes the status code
                        // to the caller.
                        if (validateShadowBalanceRes.TransactionLimitStatus == (int)enuTransactionLimitStatus.MerchantHasNoEnoughBalance)
                        {
                            responseParameter.IsValidMerchantBalanceLimit = false;
                        }
                        else
                        {
                            responseParameter.IsValidTransactionLimit = false;
                            responseParameter.TransactionLimitStatus = validateShadowBalanceRes.TransactionLimitStatus;
                        }
                    }
                }
                responseParameter.Success = SuccessEnum.Success;
                // MessageToBeLogged is copied before the save, so the trace lines appended after
                // this point do not reach the response.
                responseParameter.MessageToBeLogged = messageToBeLogged.ToString();
                InternalResponse = JsonConvert.SerializeObject(responseParameter);
                messageToBeLogged.AppendLine(string.Format("Cube: Before calling SaveCommunicationLogsAndExceptionLogs {0} ", DateTime.Now));
                // The communication log is saved after InternalResponse is serialized, so it
                // includes the final response; this also sets currCommunicationLog.
                SaveCommunicationLogsAndExceptionLogs(this.FillCommunicationLogObj(requestParameter), out currCommunicationLog);
                messageToBeLogged.AppendLine(string.Format("Cube: Before calling SaveCommunicationLogsAndExceptionLogs {0} ", DateTime.Now));
            }
            catch (Exception ex)
            {
                // Every exception maps to the same TRXFAIL action code and InvalidRequest message,
                // whatever its real cause.
                responseParameter.Success = SuccessEnum.Failure;

                String sMessage = string.Empty;
                responseParameter.MWActionCode = Convert.ToString((int)ActionCode.TRXFAIL);
                sMessage = MwServerConstants.InvalidRequest;
                responseParameter.MWMessage = sMessage;
                InternalResponse = JsonConvert.SerializeObject(responseParameter);

                // The log is saved first so that the exception can be logged under its id.
                SaveCommunicationLogsAndExceptionLogs(this.FillCommunicationLogObj(requestParameter), out currCommunicationLog);
                long exceptionId = LogManager.LogException(ex, this.currCommunicationLog);
                // A positive exception id is placed in front of the message using
                // ErrorTicketFormat, so callers can quote it.
                if (exceptionId > 0)
                {
                    messageToBeLogged.AppendLine(string.Format("Cube: There are an exception happened while executing CheckMerchantLimit at SOLRANEX with ID : {0} at {1} ", exceptionId, DateTime.Now));
                    responseParameter.MessageToBeLogged = messageToBeLogged.ToString();
                    sMessage = string.Format(MwServerConstants.ErrorTicketFormat, exceptionId) + ":" + sMessage;
                    responseParameter.MWMessage = sMessage;
                    // With a saved log, the encrypted final response is also written
                    // asynchronously, tracked by that log id.
                    if (this.currCommunicationLog > 0)
                    {
                        var content = RC5DataEncryption.EncryptData(JsonConvert.SerializeObject(responseParameter));
                        LogManager.LogCommunicationMessageAsync(
                            url: null,
                            content: content,
                            methodName: null,
                            contentType: null,
                            communicationFlow: 0,
                            status: null,
                            transactionTypeId: null,
                            messageTypeId: null,
                            cardNumber: null,
                            terminalId: null,
                            additionalInformation: null,
                            trackingId: this.currCommunicationLog,
                            communicationServiceName: null
                            );
                    }
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Builds a comma-separated list of missing fields. For example, MerchantId 0 with hashing
        /// on and no hash gives ",MID,SecureHash" using the constants' values; Trim(',') removes
        /// the leading comma before the throw. The exception is stored and logged, and false is
        /// returned instead of throwing.
        /// </summary>
        private bool ValidateRequiredFields(T requestParameter)
        {
            try
            {
                String sRequiredFields = String.Empty;

                if (requestParameter.MerchantId <= 0)
                {
                    sRequiredFields = sRequiredFields + "," + MwServerConstants.MID;
                }

                // SecureHash is required only while hashing is enabled in configuration.
                if (SysConfigurationManager.GetConfParamBool(ConfParameterConstants.SecureHashEnabled) && string.IsNullOrWhiteSpace(requestParameter.SecureHash))
                {
                    sRequiredFields = sRequiredFields + "," + MwServerConstants.SecureHash;
                }

                if (!string.IsNullOrWhiteSpace(sRequiredFields))
                {
                    sRequiredFields = sRequiredFields.Trim(',');
                    throw new SOLRANEXSystemException(String.Format(MwServerConstants.RequestFieldsRequiredError, sRequiredFields));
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
        /// Rebuilds the expected hash from DateTimeLocalTrxn and the merchant id under their
        /// constant key names, then compares it with the hash sent. Any failure is stored in
        /// validationEx and logged, and false is returned.
        /// </summary>
        private bool ValidateRequestSecureHash(T requestParameter, long communicationLogId)
        {
            try
            {
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                dictionary.Add(MwServerConstants.DateTimeLocalTrxn, requestParameter.DateTimeLocalTrxn);
                // The "0" format writes the id without decimals, so 1234m becomes "1234".
                dictionary.Add(MwServerConstants.CardAcceptorIDcode, requestParameter.MerchantId.ToString("0"));
                string dataToSecure = this.ComposeData(dictionary);
                string requestSecuredHash = string.Empty;
                try
                {
                    requestSecuredHash = SecureHash.GenerateSecureHash(dataToSecure, MwServerConstants.PWMSSecretKey);

                }
                catch (Exception ex)
                {
                    LogManager.LogException(ex, communicationLogId);
                    // A failure inside hash generation is logged with its original details and
                    // rethrown as SecureHashError, which the outer catch records.
                    throw new SOLRANEXSystemException(MwServerConstants.SecureHashError);
                }

                // The comparison is ordinal and case-sensitive, so a hash differing only in letter
                // case is rejected.
                if (requestParameter.SecureHash != requestSecuredHash)
                {
                    throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
                }
                return true;
            }
            catch (Exception ex)
            {
                validationEx = ex;
                LogManager.LogException(ex, communicationLogId);
            }

            return false;
        }

        /// <summary>
        /// Method to compose data to be secured
        /// </summary>
        private string ComposeData(Dictionary<string, string> requestParameters)
        {
            // A null dictionary yields an empty string rather than throwing.
            if (requestParameters == null)
            {
                return string.Empty;
            }

            string dataToSecure = string.Empty;

            // Sorting by key makes the result independent of insertion order.
            requestParameters = requestParameters.OrderBy(pair => pair.Key).ToDictionary(pair => pair.Key, pair => pair.Value);

            foreach (KeyValuePair<string, string> pair in requestParameters)
            {
                // Entries with null, empty or whitespace values are left out of the string
                // entirely.
                if (pair.Value != null && (!string.IsNullOrWhiteSpace(pair.Value)))
                {
                    dataToSecure += string.Format("{0}={1}&", pair.Key, pair.Value);
                }
            }

            // Drops the trailing separator, so {b:2, a:1} gives "a=1&b=2".
            return dataToSecure.Trim('&');
        }

        #endregion
    }

    #endregion
}
