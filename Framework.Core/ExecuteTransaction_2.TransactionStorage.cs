/*
 * Saves the outcome of a processed card transaction as a Transaction record and returns its new
 * id. StoreTransactionInDB builds the record from the POS request, the host response and instance
 * state set earlier in the flow: maskedCardNo, originalTrxn, transactionMerchant,
 * transactionTerminal, the invoice reference fields, isAutoBatch, encryptedCardNo and
 * merchantChannel. It persists the record through TransactionDBHelper.SaveTransaction, then queues
 * follow-up saves as Hangfire background jobs. Failures are added to ListExceptionDetails instead
 * of being thrown, so callers must check that list as well as the returned id. Along the way it
 * also changes posModel.PAN, response.DateTime, response.TransactionNo, invoiceReference1 and
 * currentTransaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Constants;
using Common.Constants.Resources;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.CubeMessages;
using Common.Message.Framework.core;
using Framework.Manager;
using Hangfire;
using KellermanSoftware.CompareNetObjects;
using MeezaDigitalIntegrationAdapter.QRParser;
using SOLRANEX.Adapters;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Security;
using SOLRANEX.Utilities;


namespace Framework.Core
{
    public partial class ExecuteTransaction<T, R> : CubeOperationBase<T, R> where T : ExecuteTransactionReq, new() where R : ExecuteTransactionRes, new()
    {
        /// <summary>
        /// Returns the saved transaction id, or 0 if the record was never saved. It also hands back
        /// the stored date, RRN and external receipt number so callers need not reload the record.
        /// </summary>
        private long StoreTransactionInDB(ExecuteTransactionReq posModel, ExecuteTransactionRes response, string receiptToken, int reported, out DateTime? transactionDate, out decimal? rrn, out string externalReceiptNo)
        {
            // The outputs start as 0 or null so that every early failure still leaves them in a
            // defined state.
            long transactionId = 0;
            transactionDate = null;
            rrn = null;
            externalReceiptNo = null;
            long dccTxnId = 0;
            try
            {
                // A DCC record is saved first, and only when foreign amount, currency code and
                // exchange rate are all present. Its id is linked to the main record below.
                if (posModel.ForeignAmount > 0 && !string.IsNullOrWhiteSpace(posModel.ForeignCurrencyCode) && !string.IsNullOrWhiteSpace(posModel.ExchangeRate))
                {
                    dccTxnId = SaveDCCTransaction(posModel);
                }
                // Parse CVV as short, if present.
                short cVV = 0;
                if (posModel.cvv2 != null)
                    short.TryParse(posModel.cvv2, out cVV);

                // Send Mobile No. to database, if ValueType not null and not empty, else send null.
                string mobileNo = null;
                // The value "0" is treated like an empty value, so such input is stored as null.
                if (!string.IsNullOrWhiteSpace(posModel.MobileNo) && posModel.MobileNo != "0")
                    mobileNo = posModel.MobileNo;

                // Set masked card in posModel also.
                if (string.IsNullOrWhiteSpace(maskedCardNo) && !string.IsNullOrEmpty(posModel.PAN))
                    maskedCardNo = posModel.PAN.MaskCard();
                // PAN is overwritten with the masked value, so only the masked number reaches
                // CardNo on the stored record and later background jobs.
                posModel.PAN = maskedCardNo;

                // Send email to database, if Value not null and not empty, else null.
                string emailId = null;
                if (!string.IsNullOrWhiteSpace(posModel.email) && posModel.email != "0")
                    emailId = posModel.email;

                try
                {
                    Transaction transaction = new Transaction();
                    if (dccTxnId > 0) transaction.DCCTxnId = dccTxnId;

                    if (!string.IsNullOrWhiteSpace(posModel.CampaignId)) transaction.InstallCampaign = posModel.CampaignId;

                    transaction.ReceiptToken = receiptToken;
                    transaction.Reported = reported;
                    // A date is assigned only when the host gave none. It is written back to the
                    // response so the caller and the record share the same timestamp. In
                    // development the date comes from GetDateTimeZone for the merchant id.
                    if (response.DateTime == null)
                    {
                        response.DateTime = SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.DEVELOPMENT.ToString() ? GetDateTimeZone(Convert.ToDecimal(posModel.CardAcceptorIDcode), null) : DateTime.Now;
                    }
                    transaction.Date = response.DateTime;

                    // The host is matched by name, ignoring case. When nothing matches, HostRefId
                    // stays unset and every host-specific branch below is skipped.
                    var hostInformation = MWServer.Instance.HostsFactory.HostsList.FirstOrDefault(p => p.Name.ToLower() == posModel.HostName.ToLower());

                    if (hostInformation != null)
                    {
                        transaction.HostRefId = hostInformation.HostRefId;
                    }

                    // Only applicable for Sale/Void Txn.
                    if (hostInformation != null && hostInformation.MessageFormat == MessageFormat.JCBPWT && ((posModel.MessageTypeID == MessageTypeConstants.MT0200 && posModel.ProcessingCode == ProcessingCodeConstants.PC020000) || (posModel.MessageTypeID == MessageTypeConstants.MT0200 && posModel.ProcessingCode == ProcessingCodeConstants.PC220000)))
                    {
                        // This applies to JCBPWT 0200 messages with processing code PC020000 or
                        // PC220000. A zero response amount with a known original transaction is
                        // rebuilt from the original's amount plus fee plus tip. For example, 100 +
                        // 2 + null tip gives 102.
                        var amount = Convert.ToDecimal(response.AmountTrxn);
                        if (amount > 0 || originalTrxn == null)
                            transaction.Amount = amount;
                        else
                            transaction.Amount = originalTrxn.Amount + (originalTrxn.FeeAmount ?? 0) + (originalTrxn.TipAmount ?? 0);
                    }
                    else
                        transaction.Amount = Convert.ToDecimal(posModel.AmountTrxn);

                    // These Convert calls throw on non-numeric ids. The inner catch then records
                    // the error and no record is saved.
                    transaction.MerchantId = Convert.ToDecimal(posModel.CardAcceptorIDcode);
                    transaction.MerchantRefId = transactionMerchant.MerchantRefId;
                    transaction.TerminalId = Convert.ToDecimal(posModel.CardAcceptorTerminalID);
                    transaction.TerminalNodeId = transactionTerminal.NodeId;

                    // Only the first terminal-merchant row for the node supplies the branch id.
                    // With no rows, the branch id is left unset.
                    var merchantBranchId = TerminalMerchantDBHelper.GetTerminalMerchantByNodeId(transactionTerminal.NodeId).FirstOrDefault();
                    if (merchantBranchId != null)
                        transaction.MerchantBranchId = merchantBranchId.MerchantBranchId;

                    if (!string.IsNullOrWhiteSpace(posModel.AcquiringInstID))
                    {
                        var acquirerId = 0;
                        // A non-numeric acquirer id is ignored rather than failing the save.
                        if (int.TryParse(posModel.AcquiringInstID, out acquirerId))
                        {
                            transaction.AcquirerId = acquirerId;
                        }
                    }

                    // In auto batch mode the STAN sent to and received from the host is stored,
                    // otherwise the STAN sent by the POS.
                    var systemTraceNr = posModel.SystemTraceNr;
                    // The host STAN replaces the POS STAN only under these conditions. Passing it
                    // through int drops leading zeros, so "000123" is stored as "123". A
                    // non-numeric value keeps the POS STAN.
                    if (isAutoBatch && hostInformation != null && hostInformation.MessageFormat != MessageFormat.JCBPWT && hostInformation.MessageFormat != MessageFormat.MiGS && hostInformation.MessageFormat != MessageFormat.NPS_MASTERCARD && !string.IsNullOrWhiteSpace(response.SystemTraceNr))
                    {
                        var systemTraceId = 0;
                        if (int.TryParse(response.SystemTraceNr, out systemTraceId))
                        {
                            systemTraceNr = systemTraceId.ToString();
                        }
                    }

                    transaction.MerchantName = posModel.CardAcceptorNameLocation;
                    transaction.IsOnlinePinValid = posModel.isOnlinePinValid;
                    transaction.IsOfflinePinValid = posModel.isOfflinePinValid;
                    transaction.CurrencyId = Convert.ToInt16(posModel.CurrencyCodeTrxn);
                    transaction.Mobile = mobileNo;
                    transaction.CardNo = posModel.PAN;
                    transaction.TxnTypeId = TxnTypeId.GetValueOrDefault();
                    transaction.Email = emailId;

                    // When the request carries no entry mode, the mode reported in the response is
                    // used.
                    var posEntryMode = posModel.POSEntryMode;
                    if (string.IsNullOrWhiteSpace(posEntryMode))
                    {
                        posEntryMode = response.POSEntryMode;
                    }

                    if (!string.IsNullOrWhiteSpace(posEntryMode))
                    {
                        var transactionMethodId = 0;
                        if (int.TryParse(posEntryMode, out transactionMethodId))
                        {
                            // Payment-link requests are web requests routed to MIGSPG_2_0 or
                            // MIGSPG_6_4. For these, and for values of 0 or less,
                            // TransactionMethodId stays unset.
                            var isPaymentLink = posModel.IsWebRequest && hostInformation != null && (hostInformation.MessageFormat == MessageFormat.MIGSPG_2_0 || hostInformation.MessageFormat == MessageFormat.MIGSPG_6_4);
                            if (transactionMethodId > 0 && !isPaymentLink)
                                transaction.TransactionMethodId = transactionMethodId;
                        }
                    }
                    if (transaction.ResponseCode != null)
                    {
                        if (transaction.ResponseCode == 100)
                        {
                            transaction.ExtraInformation = invoiceReference1;
                            invoiceReference1 = string.Empty;
                        }
                    }
                    transaction.STAN = systemTraceNr;
                    transaction.PosConditionCode = posModel.MsgReasonCode;
                    transaction.BatchNo = Convert.ToInt32(posModel.BatchID);
                    transaction.CardHolderName = posModel.CardHolderName;
                    transaction.ApplicationId = posModel.ApplicationID;
                    transaction.ApplicationName = posModel.ApplicationName;
                    transaction.ApplicationLabel = posModel.ApplicationLabel;
                    transaction.OrderId = posModel.OrderId;

                    transaction.InvoiceNumber = posModel.InvoiceNo;
                    transaction.InvoiceReference1 = invoiceReference1;
                    transaction.InvoiceReference2 = invoiceReference2;
                    transaction.InvoiceReference3 = invoiceReference3;
                    transaction.InvoiceNumber = InvoiceNumber;
                    transaction.ExtraInformation = ExtraInformation;

                    if (SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.DEVELOPMENT.ToString() && hostInformation != null && hostInformation.MessageFormat != MessageFormat.SparkBase24)
                        transaction.ExtraInformation = response.SystemReference.ToString(); //Store the system reference passed by POS/HPS to identify the transaction.

                    transaction.AggregatorId = transactionMerchant.AggregatorId;

                    // For processing code PC200300, the record points back to the original
                    // transaction when one was loaded.
                    if (posModel.ProcessingCode == ProcessingCodeConstants.PC200300 && originalTrxn != null)
                    {
                        transaction.OriginalTxnId = originalTrxn.ID;
                    }

                    try
                    {
                        // Each response-derived field sits in its own try block, so one bad value
                        // records an error and the remaining fields are still filled.
                        transaction.AuthCode = !string.IsNullOrWhiteSpace(response.ApprovalCode) ? response.ApprovalCode : null;
                    }
                    catch (Exception exception)
                    {
                        ListExceptionDetails.Add(new ExceptionDetails(exception, MwServerConstants.ApprovalCodeError));
                    }


                    try
                    {
                        if (!string.IsNullOrWhiteSpace(response.ActionCode))
                        {
                            // ActionCode takes precedence over TxnResponseCode. A non-numeric code
                            // throws and is recorded as ResponseCodeError, leaving ResponseCode
                            // null.
                            transaction.ResponseCode = Convert.ToInt32(response.ActionCode);
                        }
                        else if (!string.IsNullOrWhiteSpace(response.TxnResponseCode))
                        {
                            transaction.ResponseCode = Convert.ToInt32(response.TxnResponseCode);
                        }

                        //Clear invoice reference1 used for bypasser 
                        if (transaction.ResponseCode != null)
                        {
                            if (transaction.ResponseCode == 100)
                            {
                                // For response code 100 the reference moves into ExtraInformation.
                                // It is cleared on both the record and the shared field, so any
                                // later use in this instance sees null.
                                transaction.ExtraInformation = invoiceReference1;
                                invoiceReference1 = transaction.InvoiceReference1 = null;
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        ListExceptionDetails.Add(new ExceptionDetails(exception, MwServerConstants.ResponseCodeError));
                    }


                    try
                    {
                        decimal parsedTransactionNo;
                        // A TransactionNo that does not parse as a decimal leaves the RRN null.
                        transaction.RRN = decimal.TryParse(response.TransactionNo, out parsedTransactionNo) ? parsedTransactionNo : (decimal?)null;
                        rrn = transaction.RRN;
                        transaction.URN = !string.IsNullOrWhiteSpace(response.UniqueReferenceNumber) ? response.UniqueReferenceNumber : posModel.UniqueReferenceNumber;

                        // For these host formats no RRN is stored, and the out parameter is
                        // cleared with it.
                        if (hostInformation != null && (hostInformation.MessageFormat == MessageFormat.NPS_MASTERCARD || hostInformation.MessageFormat == MessageFormat.MIGSPG_2_0 || hostInformation.MessageFormat == MessageFormat.QIWAPEG_SMS || hostInformation.MessageFormat == MessageFormat.MIGSEG || hostInformation.MessageFormat == MessageFormat.MEEZA))
                        {
                            transaction.RRN = rrn = null;
                        }

                        // These formats take the external receipt from the response's
                        // TransactionNo. All other hosts, including NPS_MASTERCARD, use the
                        // retrieval reference number.
                        if (hostInformation != null && (hostInformation.MessageFormat == MessageFormat.MIGSPG_2_0 || hostInformation.MessageFormat == MessageFormat.QIWAPEG_SMS || hostInformation.MessageFormat == MessageFormat.MIGSEG || hostInformation.MessageFormat == MessageFormat.MEEZA))
                        {
                            if (string.IsNullOrWhiteSpace(response.TransactionNo) && hostInformation.MessageFormat == MessageFormat.MIGSEG)
                            {
                                // For MIGSEG with no TransactionNo, the 3DS XID is preferred over
                                // the POS TransactionNo. The chosen value is also written into the
                                // response.
                                if (!string.IsNullOrWhiteSpace(posModel.vpc_3DSXID) || !string.IsNullOrWhiteSpace(posModel.TransactionNo))
                                {
                                    response.TransactionNo = !string.IsNullOrWhiteSpace(posModel.vpc_3DSXID) ? posModel.vpc_3DSXID : posModel.TransactionNo;
                                }
                            }
                            transaction.ExternalReceiptNo = response.TransactionNo;
                        }
                        else
                        {
                            transaction.ExternalReceiptNo = response.RetrievalRefNr;
                        }
                        externalReceiptNo = transaction.ExternalReceiptNo;
                    }
                    catch (Exception exception)
                    {
                        ListExceptionDetails.Add(new ExceptionDetails(exception, MwServerConstants.RRNError));
                    }

                    try
                    {
                        // The original transaction is updated for MiGS refund, void and capture
                        // codes or TxnTypeId 34, and only when the POS sent a TransactionNo. This
                        // happens before the new record is saved.
                        if (posModel.TransactionNo != null && (posModel.ProcessingCode == MiGSConstants.refundPC || posModel.ProcessingCode == MiGSConstants.voidPC || posModel.ProcessingCode == MiGSConstants.saleCapture || transaction.TxnTypeId == 34))
                        {
                            UpdateOriginalTransaction(posModel, response, transaction);
                        }
                    }
                    catch (Exception ex)
                    {
                        ListExceptionDetails.Add(new ExceptionDetails(ex, null));
                    }

                    try
                    {
                        // Any failure converting the coordinates is recorded as a GPS error, and
                        // the save goes ahead without them.
                        transaction.Lat = (double)posModel.Lat;
                        transaction.Lng = (double)posModel.Lng;
                    }
                    catch (Exception exception)
                    {

                        ListExceptionDetails.Add(new ExceptionDetails(exception, MwServerConstants.GPSLocationError));
                    }

                    if (posModel.IsWebRequest)
                    {
                        // For web requests the merchant reference overrides whichever URN was
                        // chosen above.
                        transaction.URN = posModel.MerchantReference;
                    }

                    // From this point transactionId holds the saved id. The method returns it even
                    // if a later step throws into the inner catch.
                    transaction.ID = transactionId = TransactionDBHelper.SaveTransaction(transaction);

                    int? installmentMonths = null;

                    if (posModel.MessageTypeID == MessageTypeConstants.MT0200 &&
                        posModel.ProcessingCode == ProcessingCodeConstants.PC002000)
                    {
                        // For installment sales the campaign id is the month count. int.Parse
                        // throws on a non-numeric value, which skips the remaining jobs and
                        // currentTransaction, though the id is still returned.
                        installmentMonths = int.Parse(posModel.CampaignId);
                    }

                    // The details job is queued only when there is installment, e-commerce IP or
                    // device fingerprint data to store. Hangfire captures the job arguments when
                    // it is enqueued.
                    if (installmentMonths != null || !String.IsNullOrWhiteSpace(posModel.EComIp) || !string.IsNullOrWhiteSpace(posModel.DeviceFingerPrint))
                        BackgroundJob.Enqueue(() => SaveTransactionDetails(posModel, transaction, installmentMonths));

                    // Card refunds get an extra background job for their refund-specific details.
                    if (transaction.TxnTypeId == (short)TransactionType3Ds.CardRefund)
                    {
                        BackgroundJob.Enqueue(() => SaveRefundTransactionDetails(posModel, transaction));
                    }

                    // NPS details are queued only for NPS_MASTERCARD hosts when an encrypted card
                    // number is available.
                    if (!string.IsNullOrWhiteSpace(encryptedCardNo) && hostInformation != null && hostInformation.MessageFormat == MessageFormat.NPS_MASTERCARD)
                    {
                        BackgroundJob.Enqueue(() => SaveNPSTransactionDetails(posModel, response, transactionId, merchantChannel.Enforce3DSecure));
                    }

                    decimal feeAmount;
                    decimal tipAmount;
                    // TryParse leaves feeAmount and tipAmount at 0 when parsing fails. Only
                    // positive amounts are queued, but both values still feed the points total
                    // below.
                    if (decimal.TryParse(posModel.FeeAmount, out feeAmount) && feeAmount > 0)
                        BackgroundJob.Enqueue(() => SaveFeesORTips(transaction, feeAmount, TransactionFeeType.Fee));
                    if (decimal.TryParse(posModel.TipAmount, out tipAmount) && tipAmount > 0)
                        BackgroundJob.Enqueue(() => SaveFeesORTips(transaction, tipAmount, TransactionFeeType.Tips));

                    // transactionDate is set only once the save has succeeded. Otherwise it stays
                    // null.
                    transactionDate = transaction.Date;

                    // Points are recorded only for MEEZA card-verification transactions that the
                    // host approved with response code 0.
                    if (hostInformation != null && hostInformation.MessageFormat == MessageFormat.MEEZA && transaction.TxnTypeId == (short)TransactionType3Ds.CardVerificationp)
                    {
                        if (transaction.ResponseCode != null)
                        {
                            if (transaction.ResponseCode == 0)
                            {
                                // The total is truncated to a whole number. For example, 99.5 +
                                // 0.75 fee + 0 tip gives 100.25, which is stored as 100.
                                BackgroundJob.Enqueue(() => PointDetailDBHelper.SavePointDetail(new PointDetail { PointTransactionId = transaction.ID, CardTransactionId = posModel.PointCardTrxnId, RedeemedTouchPoints = response.RedeemedTouchPoints, TotalAmountByPoint = (long)((transaction.Amount ?? 0) + feeAmount + tipAmount), TotalAmountByCard = posModel.PointCardTotalAmount }));
                            }
                        }
                    }

                    // currentTransaction is published only after every step above has completed
                    // without an exception.
                    currentTransaction = transaction;
				}
                catch (Exception exception)
                {
                    // Errors after a successful save still leave transactionId set. Errors before
                    // the save leave it at 0.
                    ListExceptionDetails.Add(new ExceptionDetails(exception, null));
                }

            }
            catch (Exception ex)
            {
                ListExceptionDetails.Add(new ExceptionDetails(ex, null));
            }

            // A 0 result means nothing was stored, and the reason is in ListExceptionDetails.
            return transactionId;
        }
    }
}
