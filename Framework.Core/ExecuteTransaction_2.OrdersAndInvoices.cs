/*
 * Runs the invoice-cloud steps of a card transaction for orders and invoices, and removes card and
 * credential data from log text. The three check methods query the invoice cloud before payment
 * and throw on any refusal. They leave results in instance fields (orderKey and the three invoice
 * references) and may rewrite fields of the request. The notify and void methods run after the
 * payment and send the outcome back. They catch and log their own exceptions, mark the stored
 * transaction row as reported when the service succeeds, and write the encrypted request and
 * response JSON to the communication log. The masking helpers depend on the plainCardNo and
 * maskedCardNo fields being set before they are called.
 */
using System;
using System.Security.Cryptography;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.CubeMessages;
using Common.Message.IntegrationMessages;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Security;
using SOLRANEX.EntityDBHelper;
using SOLRANEX.DBHelper;
using SOLRANEX.Utilities;
using System.Collections.Generic;
using System.Linq;
using Common.Message.IntegrationMessages.Invoice;
using Newtonsoft.Json;
using Framework.Manager;
using Common.Message.IntegrationMessages.MPGS;
using Transaction = Common.DbPropertyLayer.Transaction;


namespace Framework.Core
{
    /// <summary>
    /// <see cref="ExecuteTransaction{T,R}"/> is used to executing transactions for mobile and desktop.
    /// </summary>
    /// <typeparam name="T">Request parameters which is a child instance of <see cref="CubeOperationRequestBase"/> </typeparam>
    /// <typeparam name="R">Response parameters which is a child instance of <see cref="CubeOperationResponseBase"/> </typeparam>
    public partial class ExecuteTransaction<T, R> : CubeOperationBase<T, R>
        where T : ExecuteTransactionReq, new()
        where R : ExecuteTransactionRes, new()
    {
        /// <summary>
        /// Check the status of the requested order.
        /// </summary>
        private void CheckOrderStatus(T requestParameter)
        {
            // Convert.ToInt64 throws on order-id text that is not a whole number, so a malformed
            // id fails here before any remote call is made.
            OrderStatusInqExReq orderStatusRequest = new OrderStatusInqExReq()
            {
                OrderId = Convert.ToInt64(requestParameter.OrderId)
            };
            // Local time in a 12-digit form: a two-digit year, then month, day, hour (24-hour
            // clock), minute and second.
            orderStatusRequest.TxnDateTime = DateTime.Now.ToString("yyMMddHHmmss");
            // The hmac is built from the request object, so it is computed only after OrderId and
            // TxnDateTime have both been assigned.
            orderStatusRequest.hmac = InvoiceCloudCommunicator.Instance.GetOrderStatusHmac(orderStatusRequest);

            var orderStatus = InvoiceCloudCommunicator.Instance.SendRequest<OrderStatusInqExRes>(orderStatusRequest,
                InvoiceCloudCommunicatorServices.OrderStatusInqEx, RequestLanguage, false);

            // A refused status query becomes a business exception that carries the service
            // message, and this stops the transaction before any payment is attempted.
            if (!orderStatus.Success)
            {
                throw new SOLRANEXBusinessException(orderStatus.Message);
            }

            // Only the Unpaid, PartialPayment and Overpaid states are payable. Any other status
            // code is rejected with the InvalidOrder text, formatted with the order status name
            // the service returned.
            if (orderStatus.OrderStatusCode != (long)OrderStatus.Unpaid
                && orderStatus.OrderStatusCode != (long)OrderStatus.PartialPayment
                && orderStatus.OrderStatusCode != (long)OrderStatus.Overpaid)
            {
                throw new SOLRANEXBusinessException(string.Format(MwServerConstants.InvalidOrder,
                                                                orderStatus.OrderStatus));
            }

            // Stored on the instance because NotifyOrderPayment later sends this key as the
            // OrderId of the payment confirmation.
            orderKey = orderStatus.OrderKey;

            // The order currency replaces the request currency only when it is positive. A zero or
            // negative value leaves the caller's CurrencyCodeTrxn as it was.
            if (orderStatus.OrderCurrency > 0)
            {
                requestParameter.CurrencyCodeTrxn = orderStatus.OrderCurrency.ToString();
            }

            // The merchant reference fills in the unique reference only when the caller left it
            // blank or whitespace. A value supplied by the caller is kept.
            if (string.IsNullOrWhiteSpace(requestParameter.UniqueReferenceNumber))
            {
                requestParameter.UniqueReferenceNumber = orderStatus.MerchantReference;
            }
        }


        /// <summary>
        /// Check the status of the requested invoice (i.e. retrieve Invoice).
        /// </summary>
        private void CheckInvoiceStatus(T requestParameter)
        {
            // AmountTrxn holds the amount in minor units. It is parsed to decimal and converted
            // with decimalFraction before it goes into the fetch request.
            FetchInvoiceExReq fetchInvoiceRequest = new FetchInvoiceExReq
            {
                MerchantId = requestParameter.CardAcceptorIDcode,
                TerminalId = requestParameter.CardAcceptorTerminalID,
                ServiceId = requestParameter.ServiceId,
                InvoiceNumber = requestParameter.InvoiceNo,
                Amount = AmountConverter.ConvertFromPiaster(Convert.ToDecimal(requestParameter.AmountTrxn), decimalFraction),
                ApplyBusinessRoles = true,
                BillerId = requestParameter.BillerId,
                IsLocalInvoice = requestParameter.IsLocalInvoice,
            };

            // Fields are copied only when the list exists. An empty list becomes an empty list,
            // and a null list leaves Fields unset. Each Id must parse as Int64.
            if (requestParameter.Fields != null)
            {
                fetchInvoiceRequest.Fields = requestParameter.Fields.ConvertAll(f => new FieldExData()
                {
                    Id = Convert.ToInt64(f.Id),
                    Value = f.Value,
                });

            }

            // Each service amount uses AmountTrxn when it is positive, converted from minor units.
            // Otherwise Amount is sent as it stands, so AmountTrxn 0 with Amount 12.5 sends 12.5
            // unchanged.
            if (requestParameter.Services != null && requestParameter.Services.Any())
            {
                fetchInvoiceRequest.Services = requestParameter.Services.ConvertAll(s => new ServiceExData()
                {
                    Id = Convert.ToInt64(s.Id),
                    Amount = s.AmountTrxn > 0 ? AmountConverter.ConvertFromPiaster(s.AmountTrxn, decimalFraction) : s.Amount,
                    Fileds = s.Fields == null ? null : s.Fields.ConvertAll(f => new FieldExData()
                    {
                        Id = Convert.ToInt64(f.Id),
                        Value = f.Value,
                    })
                });
            }

            // Unlike the order check, a failure here throws a system exception rather than a
            // business exception.
            var fetchInvoiceResponse = InvoiceCloudCommunicator.Instance.SendRequest<FetchInvoiceExRes>(fetchInvoiceRequest, InvoiceCloudCommunicatorServices.FetchInvoiceEx,
                RequestLanguage, true);

            if (!fetchInvoiceResponse.Success)
            {
                throw new SOLRANEXSystemException(fetchInvoiceResponse.Message);
            }

            // The three references are kept on the instance for use later in the transaction flow.
            invoiceReference1 = fetchInvoiceResponse.Reference1;
            invoiceReference2 = fetchInvoiceResponse.Reference2;
            invoiceReference3 = fetchInvoiceResponse.Reference3;
        }

        /// <summary>
        /// Check the status of the requested invoice payment (i.e. void payment).
        /// </summary>
        private void CheckInvoicePaymentStatus(T requestParameter)
        {
            // The stored transaction is looked up by the request's TransactionNo together with the
            // invoice number. If no match is found, the void is refused before any remote call.
            var transaction = TransactionDBHelper.GetTransactionByRRN(requestParameter.TransactionNo, null, requestParameter.InvoiceNo);
            if (transaction == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.TransactionNotFound);
            }

            // The amount to void is taken from the stored transaction, not from the request. A
            // null stored amount becomes 0 before conversion.
            VoidInvoicePaymentExReq voidInvoiceRequest = new VoidInvoicePaymentExReq()
            {
                MerchantId = Convert.ToInt64(requestParameter.CardAcceptorIDcode),
                NetworkReferenceNumber = requestParameter.TransactionNo,
                TerminalId = requestParameter.CardAcceptorTerminalID,
                Amount = AmountConverter.ConvertFromPiaster(transaction.Amount.GetValueOrDefault(), decimalFraction),
                InvoiceNumber = requestParameter.InvoiceNo,
                OnlyApplyBusinessRoles = true,
            };

            var voidInvoiceResponse = InvoiceCloudCommunicator.Instance.SendRequest<VoidInvoicePaymentExRes>(voidInvoiceRequest,
                InvoiceCloudCommunicatorServices.VoidInvoicePayment, RequestLanguage, true);

            if (!voidInvoiceResponse.Success)
            {
                throw new SOLRANEXBusinessException(voidInvoiceResponse.Message);
            }

            // The references returned by the void response replace any values set earlier by
            // CheckInvoiceStatus.
            invoiceReference1 = voidInvoiceResponse.Reference1;
            invoiceReference2 = voidInvoiceResponse.Reference2;
            invoiceReference3 = voidInvoiceResponse.Reference3;

            // The request amount is overwritten with the stored amount formatted as "N0". That
            // format rounds to a whole number and adds culture group separators, so 15000 becomes
            // "15,000" under an en-US culture.
            requestParameter.AmountTrxn = transaction.Amount.GetValueOrDefault().ToString("N0");
        }

        /// <summary>
        /// Notify system for invoice payment. Its error is just logged.
        /// (i.e. End point is not reach, validation error...)
        /// </summary>
        private void NotifyInvoicePayment(R responseParameter, T transaction, long braroNiaRefNo)
        {
            // Both strings start empty so the finally block can tell whether serialization was
            // reached before a failure.
            string notifyInvoiceRequestString = string.Empty;
            string notifyInvoiceResponseString = string.Empty;
            try
            {

                // The list is always non-null. A missing or empty Fields collection simply yields
                // an empty list.
                List<FieldExData> extraFields = new List<FieldExData>();
                if (transaction.Fields != null && transaction.Fields.Any())
                {
                    foreach (var f in transaction.Fields)
                    {
                        var fieldEx = new FieldExData();
                        fieldEx.Id = Convert.ToInt64(f.Id);
                        fieldEx.Value = f.Value;
                        extraFields.Add(fieldEx);
                    }
                }

                // MerchantId is formatted with "0", giving digits without separators.
                // Convert.ToInt32 turns ActionCode into the status code. ReceiptToken is null when
                // currentTransaction is null.
                var notifyInvoiceRequest = new NotifyInvoiceExReq()
                {
                    MerchantId = transactionMerchant.MerchantId.ToString("0"),
                    Amount = AmountConverter.ConvertFromPiaster(Convert.ToDecimal(transaction.AmountTrxn), decimalFraction),
                    Currency = transaction.CurrencyCodeTrxn,
                    Fields = extraFields,
                    ServiceId = transaction.ServiceId,
                    StatusCode = Convert.ToInt32(responseParameter.ActionCode),
                    TerminalId = transaction.CardAcceptorTerminalID,
                    TransactionRefNo = responseParameter.TransactionNo,
                    ReceiptNo = responseParameter.RetrievalRefNr,
                    PaymentMethod = InvoicePaymentMethod.Card,
                    BraroNiaRefNo = braroNiaRefNo,
                    InvoiceNumber = transaction.InvoiceNo,
                    SystemTraceNum = transaction.SystemTraceNr,
                    IsLocalInvoice = transaction.IsLocalInvoice,
                    BillerId = transaction.BillerId,
                    ReceiptToken = currentTransaction?.ReceiptToken
                };

                // This uses the same per-service amount rule as CheckInvoiceStatus: a positive
                // AmountTrxn is converted from minor units, otherwise Amount is passed through.
                if (transaction.Services != null && transaction.Services.Any())
                {
                    notifyInvoiceRequest.Services = transaction.Services.ConvertAll(s => new ServiceExData()
                    {
                        Id = Convert.ToInt64(s.Id),
                        Amount = s.AmountTrxn > 0 ? AmountConverter.ConvertFromPiaster(s.AmountTrxn, decimalFraction) : s.Amount,
                        Fileds = s.Fields == null ? null : s.Fields.ConvertAll(f => new FieldExData()
                        {
                            Id = Convert.ToInt64(f.Id),
                            Value = f.Value,
                        })
                    });
                }

                // The request is serialized before sending, so the communication log still holds
                // it if SendRequest throws.
                notifyInvoiceRequestString = JsonConvert.SerializeObject(notifyInvoiceRequest);
                var notifyInvoiceResponse = InvoiceCloudCommunicator.Instance.SendRequest<NotifyInvoiceExRes>(notifyInvoiceRequest,
                        InvoiceCloudCommunicatorServices.NotifyInvoice, RequestLanguage, true);

                // Only a non-null, successful response copies display and invoice data to the
                // response and the instance, then marks the stored row as Reported.Success.
                if (notifyInvoiceResponse != null && notifyInvoiceResponse.Success)
                {
                    responseParameter.DisplayData = notifyInvoiceResponse.DisplayData;
                    this.DisplayInfo = notifyInvoiceResponse.DisplayInfo;
                    this.InvoiceNumber = notifyInvoiceResponse.InvoiceNumber;
                    this.ExtraInformation = notifyInvoiceResponse.ExtraInformation;

                    var txnDataObj = TransactionDBHelper.GetTransaction(braroNiaRefNo);
                    if (txnDataObj != null)
                    {
                        txnDataObj.InvoiceNumber = notifyInvoiceResponse.InvoiceNumber;
                        txnDataObj.ExtraInformation = notifyInvoiceResponse.ExtraInformation;
                        txnDataObj.Reported = (int)Reported.Success;
                        TransactionDBHelper.SaveTransaction(txnDataObj);
                    }
                }
                // When this line is reached after a failed or missing notification, DisplayData is
                // given an empty string instead of null.
                if (responseParameter.DisplayData == null)
                {
                    responseParameter.DisplayData = string.Empty;
                }
                // A null response serializes to the text "null". That text is not blank, so it is
                // still encrypted and logged as the response.
                notifyInvoiceResponseString = JsonConvert.SerializeObject(notifyInvoiceResponse);
            }
            catch (Exception ex)
            {
                // Every exception is logged and swallowed, so a notification failure never changes
                // the outcome already placed in responseParameter.
                LogManager.LogException(ex);
            }
            finally
            {
                // Logging happens only if serialization succeeded. An exception thrown while
                // building the request leaves no communication-log entry.
                if (!string.IsNullOrWhiteSpace(notifyInvoiceRequestString))
                {
                    // The category label is encrypted with the same RC5 helper as the payloads.
                    string txCategory = RC5DataEncryption.EncryptData("NotifyInvoicePayment");
                    LogManager.LogCommunicationMessage(null, null, RC5DataEncryption.EncryptData(notifyInvoiceRequestString), string.IsNullOrWhiteSpace(notifyInvoiceResponseString) ? null : RC5DataEncryption.EncryptData(notifyInvoiceResponseString), 0, transactionTerminal.NodeId, transactionMerchant.MerchantRefId, null, null, 0, null, 0, txCategory);
                }
            }
        }

        /// <summary>
        /// Void invoice payment in case the transaction is not approved and paid by the user.
        /// 
        /// Notify system 
        /// (1) Invoice Cloud : to void the payment.
        /// 
        /// Its error is just logged.
        /// (i.e. End point is not reach, validation error...)
        /// </summary>
        private void VoidInvoicePayment(R responseParameter, T transaction, long braroNiaRefNo)
        {
            string voidInvoicePaymentRequestString = string.Empty;
            string voidInvoicePaymentResponseString = string.Empty;

            try
            {
                // The amount comes from the request's AmountTrxn in minor units.
                // NetworkReferenceNumber carries the caller's TransactionNo, while
                // TransactionRefNo carries the response's number.
                var voidInvoicePaymentRequest = new VoidInvoicePaymentExReq()
                {
                    MerchantId = Convert.ToInt64(transactionMerchant.MerchantId),
                    Amount = AmountConverter.ConvertFromPiaster(Convert.ToDecimal(transaction.AmountTrxn), decimalFraction),
                    Currency = transaction.CurrencyCodeTrxn,
                    TerminalId = transaction.CardAcceptorTerminalID,
                    NetworkReferenceNumber = transaction.TransactionNo,
                    TransactionRefNo = responseParameter.TransactionNo,
                    PaymentMethod = InvoicePaymentMethod.Card,
                    BraroNiaRefNo = braroNiaRefNo,
                    InvoiceNumber = transaction.InvoiceNo,
                    SystemTraceNum = transaction.SystemTraceNr
                };

                // The request is serialized before sending so it is still available for the
                // finally block if the call throws.
                voidInvoicePaymentRequestString = JsonConvert.SerializeObject(voidInvoicePaymentRequest);

                var voidInvoicePaymentResponse = InvoiceCloudCommunicator.Instance.SendRequest<VoidInvoicePaymentExRes>(voidInvoicePaymentRequest,
                    InvoiceCloudCommunicatorServices.VoidInvoicePayment, RequestLanguage, true);

                // On success the stored row takes the invoice number and extra information from
                // the void response and is marked Reported.Success.
                if (voidInvoicePaymentResponse != null && voidInvoicePaymentResponse.Success)
                {
                    var txnDataObj = TransactionDBHelper.GetTransaction(braroNiaRefNo);
                    if (txnDataObj != null)
                    {
                        txnDataObj.InvoiceNumber = voidInvoicePaymentResponse.InvoiceNumber;
                        txnDataObj.ExtraInformation = voidInvoicePaymentResponse.ExtraInformation;
                        txnDataObj.Reported = (int)Reported.Success;
                        TransactionDBHelper.SaveTransaction(txnDataObj);
                    }
                }
                voidInvoicePaymentResponseString = JsonConvert.SerializeObject(voidInvoicePaymentResponse);
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, matching NotifyInvoicePayment.
                LogManager.LogException(ex);
            }
            finally
            {
                // Unlike the two notify methods, this logs without checking the request string. A
                // failure before serialization therefore logs an encrypted empty request.
                LogManager.LogCommunicationMessage(null, null, RC5DataEncryption.EncryptData(voidInvoicePaymentRequestString), string.IsNullOrWhiteSpace(voidInvoicePaymentResponseString) ? null : RC5DataEncryption.EncryptData(voidInvoicePaymentResponseString), 0, transactionTerminal.NodeId, transactionMerchant.MerchantRefId);
            }
        }

        /// <summary>
        /// Notify system for order payment. Its error is just logged.
        /// (i.e. End point is not reach, validation error...)
        /// </summary>
        private void NotifyOrderPayment(T requestParameter, R responseParameter, long BraroNiaRefNo)
        {
            string WSRequestString = string.Empty;
            string WSResponseString = string.Empty;

            try
            {
                // ReceiptNo uses the RRN when it is present and falls back to the STAN.
                // PaymentMethod joins GetCardType and the card number with a hyphen, so a card on
                // an unknown network gives text starting with "-".
                ConfirmPaymentOrderExternalReq ConfirmPaymentOrderExternalReqObj = new ConfirmPaymentOrderExternalReq()
                {
                    OrderId = orderKey,
                    BraroNiaTxnSource = "Cube",
                    ReceiptNo = currentTransaction.RRN == null ? currentTransaction.STAN : currentTransaction.RRN.ToString(),
                    PaymentRefNumber = responseParameter.TransactionNo,
                    PaymentMethod =  GetCardType(currentTransaction) +"-"+ currentTransaction.CardNo,
                    BraroNiaRefNo = BraroNiaRefNo
                };

                // The merchant email is attached only when the configuration flag is on and at
                // least one profile is found. The first profile's email is used.
                if (Framework.Manager.SysConfigurationManager.GetConfParamBool(ConfParameterConstants.SendOrderNotificationToMerchant))
                {
                    var MerchantData = SOLRANEX.DBHelper.UserProfileDBHelper.GetMerchantUserProfiles(
                        merchantChannel.MerchantRefIdForSupportServices);

                    if (MerchantData != null && MerchantData.Any())
                    {
                        ConfirmPaymentOrderExternalReqObj.MerchantEmail = MerchantData.First().Email;
                    }
                }

                WSRequestString = JsonConvert.SerializeObject(ConfirmPaymentOrderExternalReqObj);
                // This passes false as the last argument, as CheckOrderStatus does, while the
                // invoice calls pass true.
                var WSResponseObj = InvoiceCloudCommunicator.Instance.SendRequest<ConfirmPaymentOrderExternalRes>(ConfirmPaymentOrderExternalReqObj,
                        InvoiceCloudCommunicatorServices.ConfirmPaymentOrderEx, RequestLanguage, false);

                // Only the Reported flag is updated here. Nothing from the confirmation response
                // is copied onto the stored row.
                if (WSResponseObj != null && WSResponseObj.Success)
                {
                    var txnDataObj = TransactionDBHelper.GetTransaction(braroNiaRefNo);
                    if (txnDataObj != null)
                    {
                        txnDataObj.Reported = (int)Reported.Success;
                        TransactionDBHelper.SaveTransaction(txnDataObj);
                    }
                }
                WSResponseString = JsonConvert.SerializeObject(WSResponseObj);
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so a failed order confirmation does not
                // change the payment result.
                LogManager.LogException(ex);
            }
            finally
            {
                if (!string.IsNullOrWhiteSpace(WSRequestString))
                {
                    LogManager.LogCommunicationMessage(null, null, RC5DataEncryption.EncryptData(WSRequestString), string.IsNullOrWhiteSpace(WSResponseString) ? null : RC5DataEncryption.EncryptData(WSResponseString), 0, transactionTerminal.NodeId, transactionMerchant.MerchantRefId);
                }
            }
        }




        /// <summary>
        /// Gets Payment Method For Notify System for order payment and invoice payment
        /// </summary>
        public static string GetCardType(Transaction txn)
        {
           // The result depends on the card's first digit and on whether the transaction's host
           // uses the ROYAD message format.
           string PaymentMethod = string.Empty;
            if (!string.IsNullOrWhiteSpace(txn.CardNo))
            {
              // The host is matched by HostRefId. When no host matches, messageFormat stays empty,
              // so the ROYAD comparisons below are all false.
              var dstHost = MWServer.Instance.HostsFactory.HostsList.FirstOrDefault(x => x.HostRefId == txn.HostRefId);
              var messageFormat=string.Empty;
              if (null != dstHost)
              {
                 messageFormat = dstHost.MessageFormat.ToString();
              }
       
                // A card starting with "4" on a non-ROYAD host gives "VISA", and one starting with
                // "5" gives "MASTERCARD". Any card on a ROYAD host gives "Meeza". Any other case,
                // such as a card starting with "3" on a non-ROYAD host, leaves the result empty.
                if (txn.CardNo.StartsWith("4") && !messageFormat.Equals(MessageFormat.ROYAD.ToString()))
                {
                   PaymentMethod = "VISA";
                }
                else if (txn.CardNo.StartsWith("5") && !messageFormat.Equals(MessageFormat.ROYAD.ToString()))
                {
                   PaymentMethod = "MASTERCARD";
                }
                else if ((messageFormat.Equals(MessageFormat.ROYAD.ToString())))
                {
                    PaymentMethod = "Meeza";
                }

              
            }

            // A blank or whitespace CardNo returns an empty string without looking up the host.
            return PaymentMethod;
        }

        /// <summary>
        /// Masks request based on card data converted to masked card number.
        /// </summary>
        /// <param name="transaction">The transaction.</param>
        /// <param name="messageLog">The message log.</param>
        /// <param name="dstHost">The destination host.</param>
        /// <param name="additionalConfigurations">The additional configurations.</param>
        /// <returns>System.String.</returns>
        private string MaskRequest(ExecuteTransactionReq transaction, string messageLog, HostsCommunicator dstHost,
            AdditionalConfigurations additionalConfigurations = null)
        {
            // The card number is replaced only when both the plain and masked values are set, so
            // an unset field leaves the log text unchanged here.
            if (!string.IsNullOrWhiteSpace(maskedCardNo) && !string.IsNullOrWhiteSpace(plainCardNo))
            {
                messageLog = messageLog.Replace(plainCardNo, maskedCardNo);
            }

            // CVV masking applies only to the MPGS-family formats. The pattern matches the exact
            // surrounding text each format writes, so only the security-code field is rewritten.
            // For example, with cvv2 "123" on MPGSROY, "securityCode":"123" becomes
            // "securityCode":"XXX".
            if (!string.IsNullOrWhiteSpace(transaction.cvv2))
            {
                if (dstHost.MessageFormat == MessageFormat.MPGS
                    || dstHost.MessageFormat == MessageFormat.MPGSAF
                    || dstHost.MessageFormat == MessageFormat.MPGSROY
                    || dstHost.MessageFormat == MessageFormat.MPGSROYU
                    || dstHost.MessageFormat == MessageFormat.MPGSROYAD)
                {
                    // This is the default query-string pattern used for MPGS. It includes the
                    // trailing ampersand, which must also appear in the log for a match.
                    string securityCode = "vpc_CardSecurityCode={0}&";
                    if(dstHost.MessageFormat == MessageFormat.MPGSAF)
                    {
                        // For MPGSAF the value is unquoted, so the pattern is "securityCode":
                        // followed directly by the digits.
                        securityCode = "\"securityCode\":{0}";
                    }
                    else if(dstHost.MessageFormat == MessageFormat.MPGSROY)
                    {
                        securityCode = "\"securityCode\":\"{0}\"";
                    }
                    else if(dstHost.MessageFormat == MessageFormat.MPGSROYU)
                    {
                        // For MPGSROYU the pattern is only the quoted value. Every quoted
                        // occurrence of the CVV text in the log is replaced, whichever field it
                        // belongs to.
                        securityCode = "\"{0}\"";
                    }
                    else if(dstHost.MessageFormat == MessageFormat.MPGSROYAD)
                    {
                        securityCode = "\"VerifyCode\":\"{0}\"";
                    }
                    string cvv2Trx = string.Format(securityCode, transaction.cvv2);
                    string cvv2Trx2 = string.Format(securityCode, "XXX");

                    messageLog = messageLog.Replace(cvv2Trx, cvv2Trx2);
                }
            }

            // Credentials are masked only for MPGSROYAD when configurations are supplied. The cast
            // throws InvalidCastException if the object is not an EPGConfigurations.
            if (additionalConfigurations != null && dstHost.MessageFormat == MessageFormat.MPGSROYAD)
            {
                EPGConfigurations epgConfigurations = (EPGConfigurations)additionalConfigurations;

                if (epgConfigurations != null)
                {
                    if (!string.IsNullOrWhiteSpace(epgConfigurations.UserName))
                    {
                        string userName = string.Format("\"UserName\":\"{0}\"", epgConfigurations.UserName);
                       
                        // The replacement keeps the original length. For example, a six-character
                        // user name becomes "XXXXXX" inside the same JSON key.
                        string userName2 = string.Format("\"UserName\":\"{0}\"", string.Join(string.Empty, Enumerable.Repeat("X", epgConfigurations.UserName.Length).ToArray()));
                        messageLog = messageLog.Replace(userName, userName2);
                    }
                    if (!string.IsNullOrWhiteSpace(epgConfigurations.Password))
                    {
                        // The configured password is stored RC4-encrypted, so it is decrypted
                        // first to find the plain text in the log. The mask uses the decrypted
                        // length.
                        string password = RC4DataEncryption.DecryptData(epgConfigurations.Password);
                        string password1 = string.Format("\"Password\":\"{0}\"", password);
                        
                        string password2 = string.Format("\"Password\":\"{0}\"", string.Join(string.Empty, Enumerable.Repeat("X", password.Length).ToArray()));
                        messageLog = messageLog.Replace(password1, password2);
                    }
                    if (!string.IsNullOrWhiteSpace(epgConfigurations.Customer))
                    {
                        // The customer value is masked the same way, keeping its length and its
                        // JSON key.
                        string customer = string.Format("\"Customer\":\"{0}\"", epgConfigurations.Customer);
                        string customer2 = string.Format("\"Customer\":\"{0}\"", string.Join(string.Empty, Enumerable.Repeat("X", epgConfigurations.Customer.Length).ToArray()));
                        messageLog = messageLog.Replace(customer, customer2);
                    }
                }
            }
            return messageLog;
        }


        /// <summary>
        /// Masks the response.
        /// </summary>
        /// <param name="transaction">Transaction Data.</param>
        /// <param name="txResponseLog">Transaction Response Log.</param>
        /// <param name="responseLog">Response Log.</param>
        /// <returns>System.String.</returns>
        private string MaskResponse(ExecuteTransactionReq transaction, string txResponseLog, ref string responseLog)
        {
            // Both logs are rewritten here, and responseLog is updated for the caller through ref.
            // The request's PAN is also overwritten with the masked number, so later reads of
            // transaction.PAN see only the masked value.
            txResponseLog = txResponseLog.Replace(plainCardNo, maskedCardNo);
            responseLog = responseLog.Replace(plainCardNo, maskedCardNo);
            transaction.PAN = maskedCardNo;
            return txResponseLog;
        }

        /// <summary>
        /// Masks the message.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <returns>System.String.</returns>
        private string MaskMessage(string message)
        {
            // The same guard as MaskRequest applies: without both card values the message is
            // returned unchanged.
            if (!string.IsNullOrWhiteSpace(maskedCardNo) && !string.IsNullOrWhiteSpace(plainCardNo))
            {
                return message.Replace(plainCardNo, maskedCardNo);
            }
            return message;
        }

        /// <summary>
        /// Updates the authentication code for MPGS from the MPGS response.
        /// </summary>
        /// <param name="transaction">The transaction.</param>
        /// <param name="mpgsResponse">The MPGS response.</param>
        private void UpdateAuthCodeForMPGS(ExecuteTransactionReq transaction, MPGSRes mpgsResponse)
        {
            // A chained assignment stores the MPGS authorization code both on the request and in
            // the MPGSAuthCode field.
            transaction.AuthCode = MPGSAuthCode = mpgsResponse.transaction.authorizationCode;
        }

        /// <summary>
        /// Cleans the parameter for MPGS.
        /// </summary>
        /// <param name="txResponse">The tx response.</param>
        private static void CleanParameterForMPGS(ExecuteTransactionRes txResponse)
        {
            // This clears the MPGS identifiers and order outcome on the response object.
            txResponse.MPGSOrderId = null;
            txResponse.MPGSTransactionId = null;
            txResponse.orderStatus = null;
            txResponse.orderResult = null;
        }

        /// <summary>
        /// Fills the order identifier and transaction trxn identifier. To print this value and help to identify rejected, duplicated,.. transactions if we need the information for specific txn.
        /// </summary>
        /// <param name="txResponse">The tx response.</param>
        private void FillMPGSOrderIdAndMPGSTrxnId(ExecuteTransactionRes txResponse)
        {
            // Copies the identifiers to instance fields. If CleanParameterForMPGS runs on the same
            // response first, these fields receive nulls.
            MPGSOrderId = txResponse.MPGSOrderId;
            MPGSTrxnId = txResponse.MPGSTransactionId;
        }
    }
}
