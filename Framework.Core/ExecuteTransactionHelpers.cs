/*
 * Prepares card-payment requests before they go to a host by loading the original transaction they
 * refer to, and handles the follow-up work. That work covers automatic reversal, batch upload,
 * logging data and order checks. FillDataFromOriginalTrxn rewrites the request from the stored
 * original and sets two shared fields, originalTrxn and isMustReversal. CheckTransactionAndRevesal
 * calls it first, then reads isMustReversal to decide whether to send a reversal with up to three
 * attempts. Exceptions and external request/response text from the adapter and host are copied
 * into this operation's own state after each exchange. Push-order, order and invoice checks run
 * before payment, and ConfirmPushOrderPayment marks a push order paid afterwards.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.CubeMessages;
using Common.Message.IntegrationMessages;
using Common.Message.IntegrationMessages.Tokenization;
using Framework.Manager;
using SOLRANEX.Adapters;
using SOLRANEX.HostsCommunicatorEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Framework.Core
{
    /// <summary>
    /// Represents a class for execute transaction helper methods
    /// </summary>
    /// <typeparam name="T">Represent the request XmlNode containing the parameters</typeparam>
    /// <typeparam name="R">Represent the response XmlNode containing the parameters</typeparam>
    public partial class ExecuteTransaction<T, R> : CubeOperationBase<T, R>
        where T : ExecuteTransactionReq, new()
        where R : ExecuteTransactionRes, new()
    {
        /// <summary>
        /// Fills in the request from the stored original and checks it, for auto-batch non-MPGS
        /// hosts and for MPGS hosts. It can mutate transaction, set originalTrxn and
        /// isMustReversal, write failure text into txResponse and return early, or throw a business
        /// exception to stop the transaction.
        /// </summary>
        private void FillDataFromOriginalTrxn(ExecuteTransactionReq transaction, HostsCommunicator dstHost, ExecuteTransactionRes txResponse)
        {
            #region Open analysis
            // OmanmpgsMPGSDummy is not in this exclusion list, so when isAutoBatch is set a Dummy
            // host takes this branch rather than the MPGS branch below.
            if (isAutoBatch && dstHost.MessageFormat != MessageFormat.OmanmpgsMPGSSim
                && dstHost.MessageFormat != MessageFormat.OmanmpgsMPGS
                && dstHost.MessageFormat != MessageFormat.EgyptmpgsMPGSSim
                && dstHost.MessageFormat != MessageFormat.EgyptmpgsMPGS)
            {
                // Only these four message types combined with these four processing codes are
                // handled here; any other combination leaves the request untouched.
                if ((transaction.MessageTypeID == MessageTypeConstants.MT0200 || transaction.MessageTypeID == MessageTypeConstants.MT0400
                    || transaction.MessageTypeID == MessageTypeConstants.MT0320 || transaction.MessageTypeID == MessageTypeConstants.MT0220)
                    && (transaction.ProcessingCode == ProcessingCodeConstants.PC000000 || transaction.ProcessingCode == ProcessingCodeConstants.PC200000
                    || transaction.ProcessingCode == ProcessingCodeConstants.PC020000 || transaction.ProcessingCode == ProcessingCodeConstants.PC220000))
                {
                    // The STAN used to find the original defaults to the request's own STAN. For a
                    // 0200 with PC020000 or PC220000 it switches to OrgTrxnStan, which must then
                    // be present.
                    var stan = transaction.SystemTraceNr;
                    if (transaction.MessageTypeID == MessageTypeConstants.MT0200)
                    {
                        if (transaction.ProcessingCode == ProcessingCodeConstants.PC020000 || transaction.ProcessingCode == ProcessingCodeConstants.PC220000)
                        {
                            stan = transaction.OrgTrxnStan;
                            if (string.IsNullOrWhiteSpace(stan))
                            {
                                throw new SOLRANEXBusinessException(GetErrorMessage(ErrorMessagesEnum.Trxn_No_Exist, RequestLanguage));
                            }
                        }
                    }

                    // The original is looked up by batch, terminal node, merchant and STAN for
                    // every handled case except a 0200 with PC000000 or PC200000. In that case
                    // originalTrxn keeps whatever value it already holds.
                    if (!(transaction.MessageTypeID == MessageTypeConstants.MT0200 && (transaction.ProcessingCode == ProcessingCodeConstants.PC000000
                        || transaction.ProcessingCode == ProcessingCodeConstants.PC200000)))
                    { originalTrxn = SOLRANEX.DBHelper.TransactionDBHelper.GetTransactionByStan(Convert.ToInt32(transaction.BatchID), transactionTerminal.NodeId, transactionMerchant.MerchantRefId, stan); }
                    // voidTxn is only searched for when the original is a Purchase or PreAuth, so
                    // for any other original it stays null and the later "already voided" checks
                    // pass.
                    Transaction voidTxn = null;
                    if (originalTrxn != null)
                    {
                        if (originalTrxn.TxnTypeId == (int)TransactionTypeEnums.Purchase || originalTrxn.TxnTypeId == (int)TransactionTypeEnums.PreAuth)
                        {
                            voidTxn = SOLRANEX.DBHelper.TransactionDBHelper.GetVoidTransactionByStan(Convert.ToInt32(transaction.BatchID), transactionTerminal.NodeId, transactionMerchant.MerchantRefId, stan);
                        }
                    }

                    // MT0400 is a reversal request. This branch always returns, so the void
                    // validation further down never runs for a reversal.
                    if (transaction.MessageTypeID == MessageTypeConstants.MT0400)
                    {
                        // The reply's STAN comes from the last STAN recorded for this merchant,
                        // terminal node and batch, not from the request.
                        txResponse.SystemTraceNr = SOLRANEX.DBHelper.TransactionDBHelper.GetLastStanForTransaction(transactionMerchant.MerchantRefId, transactionTerminal.NodeId, Convert.ToInt32(transaction.BatchID));
                        TransactionsToken trxnToken = null;
                        if (originalTrxn != null)
                        {
                            // An original that already has a void cannot be reversed. The reply
                            // gets MWActionCode 400, and isMustReversal stays unset, so no
                            // reversal is sent.
                            if (voidTxn != null)
                            {
                                txResponse.Message = "can't Reverse Txn";
                                txResponse.MWActionCode = Convert.ToString(400);
                                return;
                            }
                            else
                            {
                                // The original's ResponseCode is cleared in memory and then
                                // persisted by SaveTransaction at the end of the try block.
                                originalTrxn.ResponseCode = null;
                                // If a token lookup or the save throws, the reply is marked 400
                                // before isMustReversal is set, so no reversal message is sent.
                                try
                                {
                                    if (originalTrxn.TxnTypeId == (int)TransactionTypeEnums.Purchase || originalTrxn.TxnTypeId == (int)TransactionTypeEnums.PreAuth)
                                    {
                                        trxnToken = SOLRANEX.DBHelper.TransactionsTokenDBHelper.GetTransactionsToken(originalTrxn.ID);
                                    }
                                    else if (originalTrxn.TxnTypeId == (int)TransactionTypeEnums.Void || originalTrxn.TxnTypeId == (int)TransactionTypeEnums.VoidPreAuth)
                                    {
                                        // For a Void or VoidPreAuth original, the token belongs to
                                        // the transaction that was voided. That transaction is
                                        // found through its void STAN, using the request's
                                        // SystemTraceNr.
                                        var originalTxn = SOLRANEX.DBHelper.TransactionDBHelper.GetTransactionByVoidStan(Convert.ToInt32(transaction.BatchID), transactionTerminal.NodeId, transactionMerchant.MerchantRefId, transaction.SystemTraceNr);
                                        if (originalTxn != null)
                                        {
                                            trxnToken = SOLRANEX.DBHelper.TransactionsTokenDBHelper.GetTransactionsToken(originalTxn.ID);
                                        }
                                    }
                                    SOLRANEX.DBHelper.TransactionDBHelper.SaveTransaction(originalTrxn);
                                }
                                catch (Exception)
                                {
                                    txResponse.Message = "can't Reverse Txn";
                                    txResponse.MWActionCode = Convert.ToString(400);
                                    return;
                                }

                                // Setting isMustReversal is what makes CheckTransactionAndRevesal
                                // send the rebuilt request to the host. Card data is restored only
                                // if a matching token is found, but the flag is set even when it
                                // is not.
                                isMustReversal = true;
                                if (trxnToken != null && !string.IsNullOrWhiteSpace(trxnToken.Token))
                                {
                                    // Card details are restored from the tokenization service.
                                    // Only the entry whose Token exactly matches the stored token
                                    // is used.
                                    var cardTokens = FetchTokenData(new List<string> { trxnToken.Token });
                                    if (cardTokens != null && cardTokens.Any())
                                    {
                                        var tokenCardObj = cardTokens.FirstOrDefault(s => s.Token == trxnToken.Token);
                                        if (tokenCardObj != null)
                                        {
                                            transaction.PAN = tokenCardObj.CardNumber;
                                            transaction.DateExpiration = tokenCardObj.ExpDate;
                                            transaction.cvv2 = Convert.ToString(tokenCardObj.CVV);
                                            transaction.Track2Data = tokenCardObj.Track2Data;
                                            transaction.ICCardSystemRelatedData = tokenCardObj.ICCardSystemRelatedData;
                                            transaction.PinBlock = tokenCardObj.PinBlock;
                                            // A reason code or function code already in the
                                            // request is kept. Only blank ones are filled, from
                                            // the original's PosConditionCode or with "91".
                                            if (string.IsNullOrWhiteSpace(transaction.MsgReasonCode))
                                            {
                                                transaction.MsgReasonCode = originalTrxn.PosConditionCode;
                                            }
                                            if (string.IsNullOrWhiteSpace(transaction.FunctionCode))
                                            {
                                                transaction.FunctionCode = "91";
                                            }
                                            // The entry mode is the original's TransactionMethodId
                                            // left-padded to three digits. For example, 5 becomes
                                            // "005", 51 becomes "051" and 123 stays "123".
                                            transaction.POSEntryMode = (originalTrxn.TransactionMethodId.ToString().Length >= 3 ? originalTrxn.TransactionMethodId.ToString() : originalTrxn.TransactionMethodId.ToString().PadLeft(3, '0'));
                                            transaction.AmountTrxn = originalTrxn.Amount.ToString();
                                            transaction.SystemTraceNr = originalTrxn.STAN;
                                            transaction.CardAcceptorTerminalID = transactionTerminal.TerminalId.ToString("0");
                                            transaction.CurrencyCodeTrxn = originalTrxn.CurrencyId.ToString();
                                            // The processing code is rebuilt from the original's
                                            // type: Purchase gives PC000000, PreAuth PC200000,
                                            // Void PC020000 and VoidPreAuth PC220000. Any other
                                            // type keeps the request's code.
                                            if (originalTrxn.TxnTypeId == (int)TransactionTypeEnums.Purchase)
                                            {
                                                transaction.ProcessingCode = ProcessingCodeConstants.PC000000;
                                            }
                                            else if (originalTrxn.TxnTypeId == (int)TransactionTypeEnums.PreAuth)
                                            {
                                                transaction.ProcessingCode = ProcessingCodeConstants.PC200000;
                                            }
                                            else if (originalTrxn.TxnTypeId == (int)TransactionTypeEnums.Void)
                                            {
                                                transaction.ProcessingCode = ProcessingCodeConstants.PC020000;
                                            }
                                            else if (originalTrxn.TxnTypeId == (int)TransactionTypeEnums.VoidPreAuth)
                                            {
                                                transaction.ProcessingCode = ProcessingCodeConstants.PC220000;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // This line is reached whenever no early return happened, including when
                        // no original was found. In that case the reply still says "Txn Reversed"
                        // with the success action code, and isMustReversal is left unchanged.
                        txResponse.ActionCode = MiGSConstants.SuccessActionCode;
                        txResponse.Message = "Txn Reversed";
                        return;
                    }

                    // Void validation for MT0200, MT0220 and MT0320. PC020000 requires a Purchase
                    // original, PC220000 requires a PreAuth original, and neither may already have
                    // a void.
                    if (transaction.ProcessingCode == ProcessingCodeConstants.PC020000 || transaction.ProcessingCode == ProcessingCodeConstants.PC220000)
                    {
                        if (originalTrxn == null)
                        {
                            throw new SOLRANEXBusinessException(GetErrorMessage(ErrorMessagesEnum.Trxn_No_Exist, RequestLanguage));
                        }
                        else
                        {
                            if (transaction.ProcessingCode == ProcessingCodeConstants.PC020000)
                            {
                                if (originalTrxn.TxnTypeId != (int)TransactionTypeEnums.Purchase)
                                {
                                    throw new SOLRANEXBusinessException(GetErrorMessage(ErrorMessagesEnum.Original_Is_Not_Sale_Transaction, RequestLanguage));
                                }
                            }
                            else if (transaction.ProcessingCode == ProcessingCodeConstants.PC220000)
                            {
                                if (originalTrxn.TxnTypeId != (int)TransactionTypeEnums.PreAuth)
                                {
                                    throw new SOLRANEXBusinessException(GetErrorMessage(ErrorMessagesEnum.Original_Is_Not_Sale_Transaction, RequestLanguage));
                                }
                            }

                            if (voidTxn != null)
                            {
                                throw new SOLRANEXBusinessException(GetErrorMessage(ErrorMessagesEnum.Trxn_Already_Voided, RequestLanguage));
                            }
                            // Computed once so it can fill a blank or "000" entry mode now and
                            // overwrite the entry mode later if card data is restored from a
                            // token.
                            var defaultPosEntryMode = originalTrxn.TransactionMethodId.ToString().Length >= 3 ? originalTrxn.TransactionMethodId.ToString() : originalTrxn.TransactionMethodId.ToString().PadLeft(3, '0');
                            if (string.IsNullOrWhiteSpace(transaction.POSEntryMode) || transaction.POSEntryMode == "000")
                            {
                                transaction.POSEntryMode = defaultPosEntryMode;
                            }
                            // A void always carries the original's amount, currency, STAN and
                            // retrieval reference, whatever the request sent.
                            transaction.AmountTrxn = Convert.ToString(originalTrxn.Amount);
                            transaction.CurrencyCodeTrxn = Convert.ToString(originalTrxn.CurrencyId);
                            transaction.SystemTraceNr = originalTrxn.STAN;
                            // The date is formatted as month and day. A null Date falls back to
                            // default(DateTime), which gives "0101".
                            transaction.DateEffective = originalTrxn.Date.GetValueOrDefault().ToString("MMdd");
                            transaction.RetrievalRefNr = originalTrxn.ExternalReceiptNo;

                            // The entry mode is padded to three digits and its first two are
                            // compared. For example, "51" becomes "051" and counts as "05". Mode
                            // 01 needs PAN, expiry and CVV2, while modes 02, 80 and 05 need Track
                            // 2. If the needed data is missing, it must be recovered from the
                            // original's token.
                            if ((transaction.POSEntryMode.PadLeft(3, '0').Substring(0, 2) == "01"
                                && (string.IsNullOrWhiteSpace(transaction.PAN) || string.IsNullOrWhiteSpace(transaction.DateExpiration) || string.IsNullOrWhiteSpace(transaction.cvv2)))
                                || ((transaction.POSEntryMode.PadLeft(3, '0').Substring(0, 2) == "02" || transaction.POSEntryMode.PadLeft(3, '0').Substring(0, 2) == "80")
                                && string.IsNullOrWhiteSpace(transaction.Track2Data))
                                || (transaction.POSEntryMode.PadLeft(3, '0').Substring(0, 2) == "05" && string.IsNullOrWhiteSpace(transaction.Track2Data)))
                            {
                                bool isNotExist = false;
                                var transactionToken = SOLRANEX.DBHelper.TransactionsTokenDBHelper.GetTransactionsToken(originalTrxn.ID);
                                if (transactionToken != null && !string.IsNullOrWhiteSpace(transactionToken.Token))
                                {
                                    var cardTokens = FetchTokenData(new List<string> { transactionToken.Token });
                                    if (cardTokens != null && cardTokens.Any())
                                    {
                                        var tokenCardObj = cardTokens.FirstOrDefault(s => s.Token == transactionToken.Token);
                                        if (tokenCardObj != null)
                                        {
                                            transaction.PAN = tokenCardObj.CardNumber;
                                            transaction.DateExpiration = tokenCardObj.ExpDate;
                                            transaction.cvv2 = Convert.ToString(tokenCardObj.CVV);
                                            transaction.Track2Data = tokenCardObj.Track2Data;
                                            transaction.ICCardSystemRelatedData = tokenCardObj.ICCardSystemRelatedData;
                                            transaction.PinBlock = tokenCardObj.PinBlock;
                                            if (string.IsNullOrWhiteSpace(transaction.MsgReasonCode))
                                            {
                                                transaction.MsgReasonCode = originalTrxn.PosConditionCode;
                                            }
                                            if (string.IsNullOrWhiteSpace(transaction.FunctionCode))
                                            {
                                                transaction.FunctionCode = "91";
                                            }
                                            // When card data is restored, the entry mode is forced
                                            // back to the original's, even if the request had
                                            // supplied its own.
                                            transaction.POSEntryMode = defaultPosEntryMode;
                                            isNotExist = true;
                                        }
                                    }
                                }

                                // isNotExist is true only when token card data was actually copied
                                // in. Any other outcome (no token, empty fetch, no matching entry)
                                // stops the void with Op_Failed.
                                if (!isNotExist)
                                {
                                    throw new SOLRANEXBusinessException(GetErrorMessage(ErrorMessagesEnum.Op_Failed, RequestLanguage));
                                }
                            }
                        }
                    }
                }
            }
            else if (dstHost.MessageFormat == MessageFormat.OmanmpgsMPGSSim
                || dstHost.MessageFormat == MessageFormat.OmanmpgsMPGS
                || dstHost.MessageFormat == MessageFormat.EgyptmpgsMPGSSim
                || dstHost.MessageFormat == MessageFormat.EgyptmpgsMPGS
                || dstHost.MessageFormat == MessageFormat.OmanmpgsMPGSDummy)
            {

                // The MPGS branch runs for voids, for PC200000, PC200200 and PC200300, and
                // whenever the operation-level TxnTypeId (not the request's) is Pay.
                if ((transaction.ProcessingCode == ProcessingCodeConstants.PC020000
                    || transaction.ProcessingCode == ProcessingCodeConstants.PC220000
                    || transaction.ProcessingCode == ProcessingCodeConstants.PC200000
                    || transaction.ProcessingCode == ProcessingCodeConstants.PC200200
                    || transaction.ProcessingCode == ProcessingCodeConstants.PC200300
                    || TxnTypeId == (int)TransactionTypeEnums.Pay)
                )
                {
                    // If TransactionNo is blank, no lookup is done, and the null check below tests
                    // whatever originalTrxn already holds.
                    if (!string.IsNullOrWhiteSpace(transaction.TransactionNo))
                    {
                        // For OmanmpgsMPGS, PC220000 is rejected outright and PC020000 is
                        // rewritten to PC200000. A void is therefore treated like PC200000 and
                        // goes through the amount checks below, not the full-amount path. The
                        // original is then found by external receipt number on this terminal.
                        if (dstHost.MessageFormat == MessageFormat.OmanmpgsMPGS)
                        {
                            if (dstHost.MessageFormat == MessageFormat.OmanmpgsMPGS)
                            {
                                if (transaction.ProcessingCode == ProcessingCodeConstants.PC220000)
                                {
                                    throw new SOLRANEXBusinessException(GetErrorMessage(ErrorMessagesEnum.MPGS_ERROR, RequestLanguage));
                                }
                                else if (transaction.ProcessingCode == ProcessingCodeConstants.PC020000)
                                {
                                    transaction.ProcessingCode = ProcessingCodeConstants.PC200000;
                                }
                            }
                            originalTrxn = SOLRANEX.DBHelper.TransactionDBHelper.GetTransactionByExternalReceiptNumber(transaction.TransactionNo, null, Convert.ToDecimal(transactionTerminal.TerminalId));
                        }
                        else if (dstHost.MessageFormat == MessageFormat.EgyptmpgsMPGS)
                        {
                            // For EgyptmpgsMPGS, the id comes from OriginalTransactionId, or else
                            // from TransactionNo parsed as a long. A failed parse leaves 0, so no
                            // lookup happens.
                            long transactionId = 0;
                            if (transaction.OriginalTransactionId > 0)
                            {
                                transactionId = transaction.OriginalTransactionId;
                            }
                            else
                            {
                                long.TryParse(transaction.TransactionNo, out transactionId);
                            }

                            if (transactionId > 0)
                            {
                                originalTrxn = SOLRANEX.DBHelper.TransactionDBHelper.GetTransaction(transactionId);

                                if (originalTrxn != null)
                                {
                                    // An original found by id is discarded unless it belongs to
                                    // this terminal and was processed through the same host.
                                    if (originalTrxn.TerminalId != transactionTerminal.TerminalId || originalTrxn.HostRefId != dstHost.HostRefId)
                                    {
                                        originalTrxn = null;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The remaining MPGS formats look up the original by id, or else by
                            // RRN together with CardAcceptorTerminalID. Convert.ToDecimal throws
                            // if that terminal id is not numeric.
                            if (transaction.OriginalTransactionId > 0)
                            {
                                originalTrxn = SOLRANEX.DBHelper.TransactionDBHelper.GetTransaction(transaction.OriginalTransactionId);
                            }
                            else
                            {
                                originalTrxn = SOLRANEX.DBHelper.TransactionDBHelper.GetTransactionByRRN(transaction.TransactionNo, Convert.ToDecimal(transaction.CardAcceptorTerminalID));
                            }

                            if (originalTrxn != null && originalTrxn.TerminalId != transactionTerminal.TerminalId)
                            {
                                originalTrxn = null;
                            }
                        }
                    }

                    if (originalTrxn == null)
                    {
                        throw new SOLRANEXSystemException(GetErrorMessage(ErrorMessagesEnum.Original_Is_Not_Sale_Transaction, RequestLanguage));
                    }

                    // An original that is a Refund or RefundPreAuth cannot be used when the
                    // operation's TxnTypeId is PreAuth.
                    if (originalTrxn.TxnTypeId == (int)TransactionTypeEnums.Refund || originalTrxn.TxnTypeId == (int)TransactionTypeEnums.RefundPreAuth)
                    {
                        if (TxnTypeId == (int)TransactionTypeEnums.PreAuth)
                        {
                            throw new SOLRANEXBusinessException("Transaction not allowed to refund.");
                        }
                    }
                    // The ceiling for refunds and the amount sent for voids is amount + tip + fee,
                    // with nulls counted as zero. For example, 100 + 5 + 2 gives 107.
                    var totalTransactionAmount = originalTrxn.Amount.GetValueOrDefault() + originalTrxn.TipAmount.GetValueOrDefault() + originalTrxn.FeeAmount.GetValueOrDefault();

                    if (dstHost.MessageFormat == MessageFormat.EgyptmpgsMPGSSim)
                    {
                        // The Egypt simulator needs the MPGS-side record of the original; its
                        // MPGSTxnId becomes TargetTransactionId. Without that record the request
                        // is rejected.
                        var orginalMpgsTxn = SOLRANEX.DBHelper.MPGSTransactionDBHelper.GetMPGSTransactionByOriginalTrxn(originalTrxn.ID);
                        if (orginalMpgsTxn != null)
                        {
                            transaction.TargetTransactionId = orginalMpgsTxn.MPGSTxnId;
                        }
                        else
                        {
                            throw new SOLRANEXBusinessException(MPGSConstants.MPGSTransactionNotFound);
                        }
                    }
                    else if (dstHost.MessageFormat == MessageFormat.EgyptmpgsMPGS)
                    {
                        if (transaction.ProcessingCode == ProcessingCodeConstants.PC020000 || transaction.ProcessingCode == ProcessingCodeConstants.PC220000)
                        {
                            transaction.CurrencyCodeTrxn = Convert.ToString(originalTrxn.CurrencyId);
                        }
                    }

                    // For the Egypt formats, the PAN and card holder name are taken from the
                    // original only when the request left them blank.
                    if (dstHost.MessageFormat == MessageFormat.EgyptmpgsMPGS || dstHost.MessageFormat == MessageFormat.EgyptmpgsMPGSSim)
                    {
                        if (string.IsNullOrWhiteSpace(transaction.PAN))
                        {
                            transaction.PAN = originalTrxn.CardNo;
                        }
                        if (string.IsNullOrWhiteSpace(transaction.CardHolderName))
                        {
                            transaction.CardHolderName = originalTrxn.CardHolderName;
                        }
                    }

                    // Voids send the full total. The Dummy host also receives the original's STAN,
                    // RRN and date.
                    if (transaction.ProcessingCode == ProcessingCodeConstants.PC020000 || transaction.ProcessingCode == ProcessingCodeConstants.PC220000)
                    {
                        transaction.AmountTrxn = Convert.ToString(totalTransactionAmount);
                        if (dstHost.MessageFormat == MessageFormat.OmanmpgsMPGSDummy)
                        {
                            transaction.SystemTraceNr = originalTrxn.STAN;
                            transaction.RetrievalRefNr = originalTrxn.RRN.ToString();
                            transaction.OrgTranDate = originalTrxn.Date;
                        }
                    }
                    else
                    {
                        // Amount checks for every other code (for example, a PC200000 request).
                        // decimal.Parse throws on a blank or non-numeric AmountTrxn. Example: with
                        // a total of 107 and 60 already refunded, a request for 50 passes the
                        // first check but fails the second, because 110 > 107.
                        if (totalTransactionAmount < decimal.Parse(transaction.AmountTrxn))
                        {
                            throw new SOLRANEXBusinessException(GetErrorMessage(ErrorMessagesEnum.Bigger_Refund_Amount, RequestLanguage));
                        }
                        if (totalTransactionAmount < originalTrxn.TotalAmountRefunded + decimal.Parse(transaction.AmountTrxn))
                        {
                            throw new SOLRANEXBusinessException(GetErrorMessage(ErrorMessagesEnum.Bigger_Total_Refund_Amount, RequestLanguage));
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Wraps each logged exception into ListExceptionDetails. A null or empty list adds
        /// nothing.
        /// </summary>
        private void FillListExceptionDetails(List<Exception> listOfLogs)
        {
            if (listOfLogs != null && listOfLogs.Any())
            {
                foreach (var log in listOfLogs)
                {
                    ListExceptionDetails.Add(new ExceptionDetails(log));
                }
            }
        }

        /// <summary>
        /// Called after a host exchange to move the adapter's and host's logged exceptions into
        /// this operation. Both source lists are replaced with new empty lists, so a later call
        /// does not add the same exceptions twice.
        /// </summary>
        private void FillListExceptionDetailsFromAdapterAndHostCommuicator(HostsCommunicatorWithVariables dstHost, MessagesAdapter adapt)
        {
            //fill list exception
            FillListExceptionDetails(adapt.ListExceptionLogs);
            adapt.ListExceptionLogs = new List<Exception>();
            FillListExceptionDetails(dstHost.ListExceptionLogs);
            dstHost.ListExceptionLogs = new List<Exception>();

            // ExternalRequest and ExternalResponse keep the first non-blank values seen. The
            // additional request/response are overwritten by each later non-blank value.
            if (!string.IsNullOrWhiteSpace(dstHost.ExternalRequest) && string.IsNullOrWhiteSpace(this.ExternalRequest))
            {
                this.ExternalRequest = dstHost.ExternalRequest;
            }
            if (!string.IsNullOrWhiteSpace(dstHost.ExternalResponse) && string.IsNullOrWhiteSpace(this.ExternalResponse))
            {
                this.ExternalResponse = dstHost.ExternalResponse;
            }
            if (!string.IsNullOrWhiteSpace(dstHost.AdditionalExternalRequest))
            {
                this.AdditionalExternalRequest = dstHost.AdditionalExternalRequest;
            }
            if (!string.IsNullOrWhiteSpace(dstHost.AdditionalExternalResponse))
            {
                this.AdditionalExternalResponse = dstHost.AdditionalExternalResponse;
            }
        }

        /// <summary>
        /// Builds the communication log header from this operation's state. A missing merchant or
        /// terminal gives a null merchant or node id, not an exception.
        /// </summary>
        public override CommunicationLog FillCommunicationLogObj(T request)
        {
            var communicationLog = new CommunicationLog
            {
                TransactionLogId = this.braroNiaRefNo,
                BatchId = this.batchId,
                RequestDateTime = request.DateTimeLocalTrxn,
                MerchantRefId = this.transactionMerchant == null ? (int?)null : this.transactionMerchant.MerchantRefId,
                TerminalNodeId = this.transactionTerminal == null ? (int?)null : this.transactionTerminal.NodeId,
            };
            return communicationLog;
        }

        /// <summary>
        /// Send revesal transaction automatically.
        /// </summary>
        private void SendRevesalTxn(ExecuteTransactionReq transaction, ExecuteTransactionRes txResponse, MessagesAdapter adapt, HostsCommunicator dstHost)
        {
            // This changes the caller's transaction object to message type 0400 before it is
            // converted, so the caller sees the new type afterwards.
            transaction.MessageTypeID = MessageTypeConstants.MT0400;
            var req = adapt.ConvertToExternalRequest(transaction, dstHost.MessageFormat);
            ExternalResponseBase response;
            ExecuteTransactionRes res = new ExecuteTransactionRes();
            bool reverseTxnState = false;
            // Up to three attempts are made. A reply without the success action code and a thrown
            // exception each use up one attempt, and the loop stops at the first success.
            int retryCount = 0;

            while (retryCount < 3) //Send to Reverse the Failure txn 3 times in case the response not received
            {
                try
                {
                    response = dstHost.SendMessage(req);
                    adapt.ConvertFromExternalResponse(response, res);
                    if (res.ActionCode == MiGSConstants.SuccessActionCode)
                    {
                        reverseTxnState = true;
                        break;
                    }
                    retryCount++;
                }
                catch (Exception)
                {
                    retryCount++;
                }
            }

            // The reversal reply goes into a separate res, so txResponse only gets a message.
            // Success sets the Timeout error text. Failure sets "Timeout" and MWActionCode 400.
            if (reverseTxnState)
            {
                txResponse.Message = GetErrorMessage(ErrorMessagesEnum.Timeout);
                return;
            }
            txResponse.Message = "Timeout";
            txResponse.MWActionCode = Convert.ToString(400);
        }

        /// <summary>
        /// Sends the batch through the ISO adapter's SendBatch. The cast throws
        /// InvalidCastException for any other adapter type. Success is set to true only when the
        /// host response code is "00"; otherwise it is left as it was.
        /// </summary>
        private static ExternalResponseBase SendUploadBatch(ExecuteTransactionReq transaction, ExecuteTransactionRes txResponse, MessagesAdapter adapt, HostsCommunicator dstHost)
        {
            var response = ((ISOMessagesAdapter)adapt).SendBatch(transaction, dstHost.MessageFormat);
            adapt.ConvertFromExternalResponse(response, txResponse);
            if (txResponse.TxnResponseCode == "00")
                txResponse.Success = true;
            return response;
        }

        /// <summary>
        /// Entry point that runs FillDataFromOriginalTrxn and then sends the reversal if that
        /// method set isMustReversal. The last host response is handed back through the ref
        /// parameter. The return value is the request that was sent, or null when no reversal was
        /// sent.
        /// </summary>
        private ExternalRequestBase CheckTransactionAndRevesal(ExecuteTransactionReq transaction, ExecuteTransactionRes txResponse, HostsCommunicator dstHost, MessagesAdapter adapt, ref ExternalResponseBase response)
        {
            ExternalRequestBase req = null;
            FillDataFromOriginalTrxn(transaction, dstHost, txResponse);
            if (isMustReversal)
            {
                req = adapt.ConvertToExternalRequest(transaction, dstHost.MessageFormat);
                bool reverseTxnState = false;
                int retryCount = 0;

                // Same three-attempt rule as SendRevesalTxn, but each reply is converted straight
                // into txResponse, so after three failures it holds the last reply that was
                // received.
                while (retryCount < 3) //Send to Reverse the Failure txn 3 times in case the response not received
                {
                    try
                    {
                        response = dstHost.SendMessage(req);
                        adapt.ConvertFromExternalResponse(response, txResponse);
                        if (txResponse.ActionCode == MiGSConstants.SuccessActionCode)
                        {
                            reverseTxnState = true;
                            txResponse.Message = "Txn Reversed";
                            txResponse.MWActionCode = Convert.ToString((int)MessageTransactionActionCodeEnum.Approved);
                            break;
                        }
                        retryCount++;
                    }
                    catch (Exception)
                    {
                        retryCount++;
                    }
                }

                if (!reverseTxnState)
                {
                    txResponse.Message = "Reversel declined";
                    txResponse.MWActionCode = Convert.ToString(400);
                }
            }
            else if (txResponse.MWActionCode != Convert.ToString(400))
            {
                txResponse.Message = "Txn Reversed";
                txResponse.MWActionCode = Convert.ToString((int)MessageTransactionActionCodeEnum.Approved);
            }

            return req;
        }

        /// <summary>
        /// Runs the pre-payment checks that apply to this request; each failing check throws. The
        /// order check and push-order check are independent. The invoice sale check and invoice
        /// void check exclude each other, and both need message type 0200.
        /// </summary>
        private void CheckStatusForOrderOrInvoiceStatus(T requestParameter)
        {
            if (requestParameter.NotifyOrderPayment)
            {
                //Pay Now or Pay Later Transaction
                CheckOrderStatus(requestParameter);
            }
            if (requestParameter.IsICNotify && requestParameter.MessageTypeID == MessageTypeConstants.MT0200
                && requestParameter.ProcessingCode == ProcessingCodeConstants.PC000000)
            {
                //Invoice Sale Transaction
                CheckInvoiceStatus(requestParameter);
            }
            else if (!string.IsNullOrWhiteSpace(requestParameter.InvoiceNo) && requestParameter.MessageTypeID == MessageTypeConstants.MT0200
                    && requestParameter.ProcessingCode == ProcessingCodeConstants.PC020000)
            {
                //Invoice Void Transaction
                CheckInvoicePaymentStatus(requestParameter);
            }
            if (requestParameter.PushOrderId > 0)
            {
                //Push Payment Transaction
                CheckPushOrderStatus(requestParameter);
            }
        }

        /// <summary>
        /// A push order is payable only if it exists for this merchant and terminal node, its
        /// status is NEW, and its expiry time is later than local DateTime.Now.
        /// </summary>
        private void CheckPushOrderStatus(T requestParameter)
        {
            var pushOrder = SOLRANEX.DBHelper.PushPaymentOrderDBHelper.PushOrderDetail(requestParameter.PushOrderId.GetValueOrDefault(), transactionMerchant.MerchantRefId, transactionTerminal.NodeId);
            if (pushOrder == null)
            {
                throw new SOLRANEXBusinessException(GetErrorMessage(ErrorMessagesEnum.InvalidReferenceID));
            }
            if (pushOrder.Status != Common.Constants.PushPaymentOrderEnums.PushOrderStatus.NEW)
            {
                throw new SOLRANEXBusinessException($"Order is {pushOrder.Status}");
            }
            if (pushOrder.ExpiryDateTime < DateTime.Now)
            {
                throw new SOLRANEXBusinessException(GetErrorMessage(ErrorMessagesEnum.OrderExpired));
            }
        }

        /// <summary>
        /// Marks a NEW push order as Paid, with the update time and braroNiaRefNo as its
        /// transaction id. A missing order or one in another status is left untouched.
        /// </summary>
        private void ConfirmPushOrderPayment(long? pushOrderId, long braroNiaRefNo)
        {
            try
            {
                var pushOrder = SOLRANEX.DBHelper.PushPaymentOrderDBHelper.PushOrderDetail(pushOrderId.GetValueOrDefault(), transactionMerchant.MerchantRefId, transactionTerminal.NodeId);
                if (pushOrder != null && pushOrder.Status == Common.Constants.PushPaymentOrderEnums.PushOrderStatus.NEW)
                {
                    pushOrder.Status = Common.Constants.PushPaymentOrderEnums.PushOrderStatus.Paid;
                    pushOrder.UpdateTime = DateTime.Now;
                    pushOrder.TxnId = braroNiaRefNo;
                    SOLRANEX.DBHelper.PushPaymentOrderDBHelper.SavePushPaymentOrder(pushOrder);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so a problem confirming the order never
                // changes the outcome of the payment that has already been processed.
                LogManager.LogException(ex, 0);
            }
        }
    }
}
