/*
 * Supports the ExecuteTransaction operation with batch checks, STAN (system trace number)
 * handling, automatic batch upload and settlement, request logging with card data masked, and
 * mapping of errors to action codes. Instance fields carry state between these steps.
 * CheckTransactionBatch loads transactionBatch, which CloseTerminalBatch and
 * FillResponseIfSettlementNotSucess later read and save. CheckStanWithIncrement sets
 * StanForAutoBatch, which UpdateStanForResponse copies into the response, so the check must run
 * first. In auto-batch mode, the stored transactions of the batch are replayed to the host as
 * MT0320 messages on a separate task, then an MT0500 settlement is sent, and the batch is closed
 * and a new one opened, or it is marked failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.Message.CubeMessages;
using Common.Constants;
using Common.Exceptions;
using System.Transactions;
using Common.DbPropertyLayer;
using Common.Message.Framework.core;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.Utilities;
using System.Threading;
using SOLRANEX.Security;
using SOLRANEX.ISOEngine;
using SOLRANEX.HostsCommunicatorEngine;
using Common.Constants.Resources;
using System.Globalization;

using System.Security.Cryptography;

using System.ServiceModel.Channels;
using System.ServiceModel;
using System.Web.Script.Serialization;
using Common.Message.IntegrationMessages;
using Common.Message.IntegrationMessages.Tokenization;


namespace Framework.Core
{
    public partial class ExecuteTransaction<T, R> : CubeOperationBase<T, R>
        where T : ExecuteTransactionReq, new()
        where R : ExecuteTransactionRes, new()
    {
        #region Public Methods

        public void ReversalTransaction(ExecuteTransactionReq transaction, ExternalRequestBase message, Merchant transactionMerchant, Terminal transactionTerminal)
        {
            try
            {
                // Carries the original transaction's host, STAN, fingerprint reference and
                // amounts, so the reversal operation can identify the transaction it undoes.
                var req = new ReversalTransactionReq { CurrentMerchant = transactionMerchant, CurrentTerminal = transactionTerminal, Message = message, HostId = transaction.HostID, SystemTraceNr = transaction.SystemTraceNr, FingerPrintReference = transaction.FingerPrintReference, AmountTrxn = transaction.AmountTrxn, TipAmount = transaction.TipAmount, FeeAmount = transaction.FeeAmount, IsWebRequest = transaction.IsWebRequest };
                new ReversalTransaction().ExecuteOperation(req);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                // Logs here and rethrows, so the caller still sees the failure.
                throw ex;
            }
        }
        #endregion

        #region Open batch methods

        /// <summary>
        /// Check for transaction and batch
        /// </summary>
        private void CheckTransactionBatch(T requestParameter, R responseParameter)
        {
            // Convert.ToInt32 turns a null BatchID into 0 and throws on non-numeric text before
            // any lookup happens.
            Int32 batchId = Convert.ToInt32(requestParameter.BatchID);
            transactionBatch = TerminalMerchantBatchDBHelper.GetTerminalMerchantBatch(transactionMerchant.MerchantRefId, transactionTerminal.NodeId, batchId);
            // Status 0 is what CloseTerminalBatch writes when it closes a batch, so a closed batch
            // counts the same as a missing one.
            if (transactionBatch == null || transactionBatch.Status == 0)
            {
                // This lookup has no batch id and returns the terminal/merchant batch that is
                // current. Its id and status go into the response so the client can resync.
                // FillErrorMessage maps the InvalidBatch error to the "get batch details and try
                // again" action code.
                transactionBatch = TerminalMerchantBatchDBHelper.GetTerminalMerchantBatch(transactionMerchant.MerchantRefId, transactionTerminal.NodeId);
                if (transactionBatch != null)
                {
                    responseParameter.BatchID = transactionBatch.BatchId.ToString("0");
                    responseParameter.BatchStatus = transactionBatch.Status.ToString();
                }
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidBatch);
            }
            // Only the MT0500/PC920000 combination needs a non-empty batch. Any other message type
            // passes even when the batch has no transactions.
            if (TransactionDBHelper.GetTransactionByBatchNodeMerchant(Decimal.Parse(requestParameter.BatchID), transactionBatch.NodeId,
                transactionBatch.MerchantRefId) == null && requestParameter.MessageTypeID == MessageTypeConstants.MT0500 &&
                    requestParameter.ProcessingCode == ProcessingCodeConstants.PC920000)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.NoBatchTransactions);
            }
        }

        /// <summary>
        /// Update Stan Format For Response
        /// </summary>
        /// <param name="transaction"></param>
        /// <param name="responseParameter"></param>
        private void UpdateStanFormatForResponse(T transaction, R responseParameter)
        {
            // In auto-batch mode the STAN doubles as the transaction number shown to the client.
            // An empty STAN leaves TransactionNo as it was.
            if (isAutoBatch && !String.IsNullOrWhiteSpace(responseParameter.SystemTraceNr))
            {
                responseParameter.TransactionNo = responseParameter.SystemTraceNr;
            }
        }

        #endregion

        #region AutoBatch

        // the below implementation to call the transaction async to remove batch upload time from transaction response time
        private async Task UploadBatchAutomaticWithSettlementAsync(T requestParameter, R responseParameter)
        {
            // The task returned by StartNew is neither awaited nor stored. This method finishes at
            // once, and exceptions thrown inside the lambda never reach the caller.
            Task.Factory.StartNew(() =>
            {
                // The lookup covers every stored transaction of the current batch for this
                // terminal and merchant, with the card token of each.
                List<TransactionWithToken> transactions = TransactionDBHelper.GetAllTransactionWithTokenForUploadBatch(transactionBatch.BatchId, transactionTerminal.NodeId, transactionMerchant.MerchantRefId);
                if (transactions != null && transactions.Any())
                {
                    // Transactions without a token are left out of the lookup. They are still
                    // uploaded below, but with no card fields.
                    List<string> tokens = transactions.Where(s => !string.IsNullOrWhiteSpace(s.Token)).Select(s => (s.Token)).ToList();
                    List<CardTokens> cardTokens = FetchTokenData(tokens);

                    ExecuteTransactionReq req;
                    ExecuteTransactionRes resp;
                    // first we will upload transactions
                    if (cardTokens != null && cardTokens.Any())
                    {
                        foreach (TransactionWithToken item in transactions)
                        {
                            // Each transaction gets a new request and response, so an action code
                            // from an earlier transaction can't end the retry loop for the next
                            // one.
                            req = new ExecuteTransactionReq();
                            resp = new ExecuteTransactionRes();

                            req.HostID = requestParameter.HostID;
                            req.BatchID = requestParameter.BatchID;

                            // When the cached transaction types hold no match, ProcessingCode
                            // stays unset.
                            TransactionTypes trType = CacheManager.Instance.TransactionTypesList.FirstOrDefault(s => s.TransactionTypeId == item.TxnTypeId);
                            if (trType != null)
                            {
                                req.ProcessingCode = trType.ProcessingCode;
                            }

                            req.MessageTypeID = MessageTypeConstants.MT0320;
                            CardTokens cardToken = cardTokens.FirstOrDefault(s => s.Token == item.Token);
                            if (cardToken != null)
                            {
                                req.PAN = cardToken.CardNumber;
                                req.DateExpiration = cardToken.ExpDate;
                                req.cvv2 = cardToken.CVV.ToString();
                                req.Track2Data = cardToken.Track2Data;
                                req.ICCardSystemRelatedData = cardToken.ICCardSystemRelatedData;
                            }
                            // A missing date becomes DateTime.MinValue, so DateEffective is "0101"
                            // and DateTimeLocalTrxn is "010101000000".
                            req.DateEffective = item.Date.GetValueOrDefault().ToString("MMdd");
                            req.MsgReasonCode = item.PosConditionCode;
                            req.ApprovalCode = item.AuthCode;
                            // we don't have action code
                            req.ActionCode = item.ResponseCode.GetValueOrDefault().ToString();
                            // The "0" format drops decimal places. An amount of 1500 is sent as
                            // "1500".
                            req.AmountTrxn = item.Amount.GetValueOrDefault().ToString("0");
                            req.RetrievalRefNr = item.ExternalReceiptNo;
                            req.DateTimeLocalTrxn = item.Date.GetValueOrDefault().ToString("yyMMddHHmmss");
                            req.CurrencyCodeTrxn = item.CurrencyId.ToString();
                            req.CardAcceptorTerminalID = transactionTerminal.TerminalId.ToString("0");
                            req.SystemTraceNr = item.STAN;
                            // The method id is zero-padded to three digits. For example, 5 becomes
                            // "005" and 21 becomes "021".
                            req.POSEntryMode = item.TransactionMethodId.ToString().PadLeft(3, '0');
                            req.FunctionCode = "91";

                            // Trace of the retries: the calls happen while trial is 0, 1, 2 and 3,
                            // which is four attempts at most. When the fifth pass starts, trial is
                            // 4 and the loop gives up.
                            int trial = 0;
                            while (string.IsNullOrWhiteSpace(resp.ActionCode) || resp.ActionCode != MiGSConstants.SuccessActionCode)
                            {
                                // Giving up passes the last, non-successful response to
                                // CloseTerminalBatch, which marks the batch status 2. The return
                                // then skips every remaining transaction and the settlement.
                                if (trial > 3)
                                {
                                    CloseTerminalBatch((R)resp);
                                    return;
                                }
                                try
                                {
                                    trial++;
                                    HostCallExecute(req, resp, currCommunicationLog, bankId);
                                }
                                catch (Exception ex)
                                {
                                    // Failures go into this instance's exception list, not the
                                    // settlement instance's list that the finally block below
                                    // logs. The loop keeps retrying after an exception.
                                    ListExceptionDetails.Add(new ExceptionDetails(ex));
                                }
                            }
                        }
                        /*Then we will do settlement*/

                        ExecuteTransactionReq newRequestParameter = new ExecuteTransactionReq();
                        ExecuteTransactionRes newResponseParameter = new ExecuteTransactionRes();

                        // Settlement request: MT0500 with PC960000. It reuses the host, batch,
                        // terminal, currency, function code and STAN of the request that triggered
                        // the auto batch.
                        newRequestParameter.ProcessingCode = ProcessingCodeConstants.PC960000;
                        newRequestParameter.MessageTypeID = MessageTypeConstants.MT0500;
                        newRequestParameter.HostID = requestParameter.HostID;
                        newRequestParameter.BatchID = requestParameter.BatchID;
                        newRequestParameter.CardAcceptorTerminalID = requestParameter.CardAcceptorTerminalID;
                        newRequestParameter.CardAcceptorIDcode = requestParameter.CardAcceptorIDcode;
                        newRequestParameter.CurrencyCodeTrxn = requestParameter.CurrencyCodeTrxn;
                        newRequestParameter.FunctionCode = requestParameter.FunctionCode;
                        newRequestParameter.ISFromPOS = requestParameter.ISFromPOS;
                        newRequestParameter.SystemTraceNr = requestParameter.SystemTraceNr;
                        newRequestParameter.DateTimeLocalTrxn = requestParameter.DateTimeLocalTrxn;
                        // A separate operation instance is used for the settlement call. It gets
                        // copies of the merchant, terminal, bank, batch, channel and message
                        // identifiers that HostCallExecute needs, plus a fresh exception list.
                        var executeTransaction = new ExecuteTransaction<T, R>();
                        executeTransaction.ListExceptionDetails = new List<ExceptionDetails>();
                        executeTransaction.transactionMerchant = transactionMerchant;
                        executeTransaction.transactionTerminal = transactionTerminal;
                        executeTransaction.bankId = bankId;
                        executeTransaction.batchId = batchId;
                        executeTransaction.merchantChannel = merchantChannel;
                        executeTransaction.MessageFormatId = MessageFormatId;
                        executeTransaction.MessageTypeId = MessageTypeId;
                        executeTransaction.isAutoBatch = isAutoBatch;
                        try
                        {
                            // The communication log id passed is 0. The settlement exchange is
                            // logged in the finally block instead.
                            executeTransaction.HostCallExecute(newRequestParameter, newResponseParameter, 0, bankId);
                            if (newResponseParameter.ActionCode == MiGSConstants.SuccessActionCode)
                            {
                                /*Save settlement*/
                                StoreSettlementInDB(newRequestParameter, transactionMerchant, transactionTerminal);
                            }
                            // The batch is closed on this instance's transactionBatch whatever the
                            // outcome. CloseTerminalBatch checks the action code to decide between
                            // rolling to a new batch and marking the batch as failed.
                            CloseTerminalBatch((R)newResponseParameter);

                            return;
                        }
                        catch (Exception ex)
                        {
                            executeTransaction.ListExceptionDetails.Add(new ExceptionDetails(ex));
                            // A new R has no action code, so CloseTerminalBatch takes its failure
                            // branch and the batch is saved with status 2.
                            var resp2 = new R();

                            CloseTerminalBatch(resp2);
                            return;
                        }
                        finally
                        {
                            // The raw host exchange is encrypted before logging. An empty request
                            // or response is logged as null.
                            var exReq = !string.IsNullOrWhiteSpace(executeTransaction.ExternalRequest) ? RC5DataEncryption.EncryptData(executeTransaction.ExternalRequest) : null;
                            var exResp = !string.IsNullOrWhiteSpace(executeTransaction.ExternalResponse) ? RC5DataEncryption.EncryptData(executeTransaction.ExternalResponse) : null;

                            // The settlement exceptions below are attached to the log id returned
                            // here, so the log entry must be created first.
                            Int64 logId = LogManager.LogCommunicationMessage(null, null, exReq, exResp, 0, transactionTerminal.NodeId, transactionMerchant.MerchantRefId, MessageTypeId, MessageFormatId, batchId, System.DateTime.Now.ToString(), 0, RC5DataEncryption.EncryptData(this.GetType().Name));
                            if (executeTransaction.ListExceptionDetails != null && executeTransaction.ListExceptionDetails.Any())
                            {
                                foreach (ExceptionDetails exDetails in executeTransaction.ListExceptionDetails)
                                {
                                    LogManager.LogException(exDetails.Exception, logId);
                                }
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Close the terminal batch
        /// </summary>
        /// <param name="responseParameter"></param>
        private void CloseTerminalBatch(R responseParameter)
        {
            // On success the current batch is closed and a new one is opened. On failure the batch
            // stays under the same id with status 2.
            if (responseParameter.ActionCode == MiGSConstants.SuccessActionCode)
            {
                transactionBatch.Status = 0;
                transactionBatch.CloseDate = DateTime.Now;
                transactionBatch.ClosedBy = "Terminal";
                // Worked case: the current batch is 7 and the lookup also returns batch 7, so the
                // new batch is 8. The lookup result wins when it differs from transactionBatch.
                Decimal newBatchId = transactionBatch.BatchId + Decimal.One;

                // The closed batch is saved only at the end of this method, so this lookup still
                // sees the database state from before the close.
                var checkBatch = TerminalMerchantBatchDBHelper.GetTerminalMerchantBatch(transactionMerchant.MerchantRefId, transactionTerminal.NodeId);
                if (checkBatch != null)
                {
                    newBatchId = checkBatch.BatchId + Decimal.One;
                }

                // Status 1 is given to every newly opened batch.
                TerminalMerchantBatch tranBatch = new TerminalMerchantBatch()
                {
                    NodeId = transactionTerminal.NodeId,
                    MerchantRefId = transactionMerchant.MerchantRefId,
                    BatchId = newBatchId,
                    Status = 1,
                    OpenDate = DateTime.Now,
                };

                TerminalMerchantBatchDBHelper.SaveTerminalMerchantBatch(tranBatch);
                // The response reports the newly opened batch, so the terminal moves on to it.
                responseParameter.BatchID = tranBatch.BatchId.ToString("0");
                responseParameter.BatchStatus = tranBatch.Status.ToString();
            }
            else
            {
                transactionBatch.Status = 2;
                responseParameter.BatchID = transactionBatch.BatchId.ToString("0");
                responseParameter.BatchStatus = transactionBatch.Status.ToString();
            }
            // Saved on both branches. In the success path the new batch has already been saved.
            TerminalMerchantBatchDBHelper.SaveTerminalMerchantBatch(transactionBatch);
        }

        /// <summary>
        /// Update stan for response
        /// </summary>
        /// <param name="transaction"></param>
        /// <param name="txResponse"></param>
        private void UpdateStanForResponse(ExecuteTransactionReq transaction, ExecuteTransactionRes txResponse, HostsCommunicator dstHost)
        {
            // StanForAutoBatch is set only by CheckStanWithIncrement. Outside its MT0200 path the
            // field holds whatever value it held before.
            if (isAutoBatch)
            {
                txResponse.SystemTraceNr = StanForAutoBatch;
            }
        }

        /// <summary>
        /// Check for stan if its in same batch and not declined
        /// </summary>
        /// <param name="transaction"></param>
        private void CheckStanWithIncrement(ExecuteTransactionReq transaction, HostsCommunicator dstHost)
        {
            // The STAN check applies only to auto-batch MT0200 requests whose host uses none of
            // the three listed ISO8583 formats.
            if (isAutoBatch && transaction.MessageTypeID == MessageTypeConstants.MT0200 && dstHost.MessageFormat != MessageFormat.ISO8583Original
                && dstHost.MessageFormat != MessageFormat.ISO8583AMerchantData
                && dstHost.MessageFormat != MessageFormat.ISO8583WithLocalStoring)
            {
                if (string.IsNullOrWhiteSpace(transaction.SystemTraceNr))
                {
                    throw new SOLRANEXBusinessException(MwServerConstants.InvalidSTAN);
                }
                // A non-empty result for this exact STAN in this batch counts as a duplicate, and
                // the request is rejected with the same InvalidSTAN error as a missing STAN.
                if (!string.IsNullOrWhiteSpace(TransactionDBHelper.GetLastStanForTransaction(transactionMerchant.MerchantRefId, transactionTerminal.NodeId, Convert.ToInt32(transaction.BatchID), transaction.SystemTraceNr)))
                {
                    throw new SOLRANEXBusinessException(MwServerConstants.InvalidSTAN);
                }
                StanForAutoBatch = transaction.SystemTraceNr;
            }
        }

        /// <summary>
        /// Fetch last transaction STAN and increment
        /// </summary>
        /// <param name="transaction"></param>
        private long GetNewStan(ExecuteTransactionReq transaction)
        {
            // Called with no STAN, the lookup gives the latest STAN stored for the batch.
            string lastSTan = TransactionDBHelper.GetLastStanForTransaction(transactionMerchant.MerchantRefId, transactionTerminal.NodeId, Convert.ToInt32(transaction.BatchID));
            long newSTan = 1;

            // Trace: a last STAN of "000041" gives 42. An empty or unparsable value gives 1. The
            // result is not padded.
            if (!string.IsNullOrWhiteSpace(lastSTan))
            {
                if (long.TryParse(lastSTan, out newSTan))
                {
                    newSTan += 1;
                }
                else
                {
                    newSTan = 1;
                }
            }

            return newSTan;
        }

        /// <summary>
        /// Compose bitmap 63 for settlement
        /// </summary>
        /// <param name="transaction"></param>
        private void ComposeField63ForSettlement(ExecuteTransactionReq transaction)
        {
            // The totals are also kept in the settlementTotals field, so the same figures remain
            // available after this call.
            Int32 batchId = Convert.ToInt32(transaction.BatchID);

            settlementTotals = TransactionDBHelper.GetSettlementTotals(transactionTerminal.NodeId, transactionMerchant.MerchantRefId, batchId, transaction.HostID);
            if (settlementTotals != null)
            {
                // Field 63 layout: sale count in 3 digits, sale amount in 12, refund count in 3,
                // refund amount in 12, for 30 characters in all. PadLeft never truncates, so a
                // longer value widens its part. Example: 5 sales totaling 12500 and 1 refund of
                // 300 give "005000000012500001000000000300".
                transaction.B63 = settlementTotals.SaleTotalCount.ToString().PadLeft(3, '0');
                transaction.B63 += settlementTotals.SaleTotalAmount.ToString().PadLeft(12, '0');
                transaction.B63 += settlementTotals.RefundTotalCount.ToString().PadLeft(3, '0');
                transaction.B63 += settlementTotals.RefundTotalAmount.ToString().PadLeft(12, '0');
            }
            // A settlement request with no STAN gets a random six-digit one. The range is 0 to
            // 999999, so 42 becomes "000042".
            if (string.IsNullOrWhiteSpace(transaction.SystemTraceNr))
            {
                // The random generator is static and shared by concurrent operations, and
                // System.Random is not thread-safe, so every call is serialized on it.
                lock (ExecuteTransaction<T, R>.random)
                {
                    transaction.SystemTraceNr = (ExecuteTransaction<T, R>.random.Next(0, 1000000)).ToString("D6");
                }
            }
        }
        #endregion

        #region request

        /// <summary>
        /// Log transaction request to be used in plain text
        /// </summary>
        /// <param name="transaction"></param>
        private bool LogInternalRequest(ExecuteTransactionReq transaction, out long communicationLogId)
        {
            // Stays 0 here, whatever the outcome.
            communicationLogId = 0;
            try
            {
                string maskedCardNumber = string.Empty;
                // The real card and PIN values are saved first, so they can be restored once the
                // masked copy has been serialized.
                string requestCardNumber = transaction.PAN;
                string requestTrackData = transaction.Track2Data;
                string requestCvv = transaction.cvv2;
                string requestPinKey = transaction.PINKey;
                string requestPinData = transaction.PINData;
                if (!string.IsNullOrEmpty(transaction.PAN))
                {
                    maskedCardNumber = transaction.PAN.MaskCard();
                    transaction.PAN = maskedCardNumber;
                }
                if (!string.IsNullOrWhiteSpace(transaction.Track2Data))
                {
                    // Only the card number part of track 2, the text before '=' without the
                    // leading sentinel, is masked. Replace then swaps it inside the full track, so
                    // the rest of the track stays readable in the log.
                    string track = transaction.Track2Data.Split(new char[] { '=' })[0].TrimStart(GlobalConstants.Semicolon);
                    maskedCardNumber = track.MaskCard();
                    transaction.Track2Data = transaction.Track2Data.Replace(track, maskedCardNumber);
                }
                if (!string.IsNullOrWhiteSpace(transaction.cvv2))
                {
                    // The CVV becomes as many X characters as it had digits, which keeps its
                    // length visible but not its value.
                    transaction.cvv2 = new string('X', transaction.cvv2.Length);
                }
                if (!string.IsNullOrWhiteSpace(transaction.PINKey))
                {
                    maskedCardNumber = transaction.PINKey.MaskCard();
                    transaction.PINKey = maskedCardNumber;
                }
                if (!string.IsNullOrWhiteSpace(transaction.PINData))
                {
                    string maskedCardNumber2 = transaction.PINData.MaskCard();
                    transaction.PINData = maskedCardNumber2;
                }
                // The serialized text is taken while the sensitive fields are masked. This masked
                // JSON is what ends up in InternalRequest.
                string plainTextInternalRequest = Newtonsoft.Json.JsonConvert.SerializeObject(transaction);
                // Restoring these fields matters: the same request object goes on to the host with
                // the real card data.
                transaction.PAN = requestCardNumber;
                transaction.Track2Data = requestTrackData;
                transaction.cvv2 = requestCvv;
                transaction.PINKey = requestPinKey;
                transaction.PINData = requestPinData;
                if (!string.IsNullOrWhiteSpace(transaction.BatchID))
                {
                    // Records the batch id for later logging. An empty BatchID leaves the earlier
                    // batchId value.
                    batchId = Convert.ToInt32(transaction.BatchID);
                }
                this.InternalRequest = plainTextInternalRequest;

                return true;
            }
            catch (Exception ex)
            {
                // On failure the exception is kept in validationEx as well as in the list, and
                // false tells the caller that no internal request was recorded.
                validationEx = ex;
                ListExceptionDetails.Add(new ExceptionDetails(ex));
            }

            return false;
        }

        #endregion

        #region response

        /// <summary>
        /// Fill error message and set response code
        /// </summary>
        private string FillErrorMessage(T requestParameter, R responseParameter, Exception ex, long logId)
        {
            string errorMessage;
            // A "connected" state in the thread's named data slot wins over any exception message.
            // The outcome at the host is unknown, so the reply is a timeout unless the action code
            // is already "400".
            if (Thread.GetData(Thread.GetNamedDataSlot(MwServerConstants.TxState)) != null && Convert.ToString(Thread.GetData(Thread.GetNamedDataSlot(MwServerConstants.TxState))) == MwServerConstants.MwtxConnected)
            {
                //Ambiguous state - timeout or disconnected
                if (string.IsNullOrWhiteSpace(responseParameter.MWActionCode) || responseParameter.MWActionCode != "400")
                {
                    responseParameter.MWActionCode = Convert.ToString((int)MWActionCode.Timeout);
                }
                errorMessage = GetErrorMessage(ErrorMessagesEnum.CouldNotBeCompleted);
            }
            else if (ex.Message.Equals(MwServerConstants.InsufficientFunds))
            {
                responseParameter.MWActionCode = Convert.ToString((int)MWActionCode.TryAgainWithOtherPaymentMethod);
                errorMessage = GetErrorMessage(ErrorMessagesEnum.InsufficientFunds);
            }
            else if (ex.Message.Equals(MwServerConstants.InvalidRequest))
            {
                responseParameter.MWActionCode = Convert.ToString((int)MWActionCode.TryAgainWithOtherPaymentMethod);
                errorMessage = GetErrorMessage(ErrorMessagesEnum.PleaseEnterValidRequestParameters);
            }
            else if (ex.Message.Equals(MwServerConstants.InvalidBatch))
            {
                responseParameter.MWActionCode = Convert.ToString((int)MWActionCode.GetTransactionBatchDetailsAndTryAgain);
                errorMessage = GetErrorMessage(ErrorMessagesEnum.PleaseEnterValidBatch);
            }
            else if (ex.Message.Equals(MwServerConstants.LimitedExceeded) || ex.Message.Equals(MwServerConstants.MerchantMaxBalanceLimitExceeded) ||
                ex.Message.Equals(MwServerConstants.MinTransactionLimit) || ex.Message.Equals(MwServerConstants.MaxTransactionLimit) ||
                ex.Message.Equals(MwServerConstants.ReachedMaxCountTransactionDaily) || ex.Message.Equals(MwServerConstants.ReachedMaxAmountTransactionDaily)
                || ex.Message.Equals(MwServerConstants.ReachedMaxAmountTransactionMonthly))
            {
                responseParameter.MWActionCode = Convert.ToString((int)MWActionCode.TryWithDifferentAmountOrCancel);
                errorMessage = GetErrorMessage(ErrorMessagesEnum.LimitedExceeded);
            }
            else if (ex.Message.Equals(MwServerConstants.NoBatchTransactions))
            {
                // These two cases return the raw constant text, not a localized message, along
                // with action code "01".
                responseParameter.MWActionCode = "01";
                errorMessage = MwServerConstants.NoBatchTransactions;
            }
            else if (ex.Message.Equals(MwServerConstants.AmountNotValid))
            {
                responseParameter.MWActionCode = "01";
                errorMessage = MwServerConstants.AmountNotValid;

            }
            else if (ex.Message.Equals(MwServerConstants.RefusedFromDecisionManager))
            {
                responseParameter.MWActionCode = Convert.ToString((int)MWActionCode.TryAgainWithOtherPaymentMethod);
                errorMessage = GetErrorMessage(ErrorMessagesEnum.TransactionRefused);
            }
            else
            {
                responseParameter.MWActionCode = Convert.ToString((int)MWActionCode.TryAgainWithOtherPaymentMethod);
                errorMessage = GetErrorMessage(ErrorMessagesEnum.TransactionCanNotBeTerminated);
            }
            // When a communication log entry exists, its id is placed in front of the message
            // using MwServerConstants.ErrorTicketFormat, so support can find the log.
            if (logId > 0)
            {
                errorMessage = string.Format(MwServerConstants.ErrorTicketFormat, logId) + ":" + errorMessage;
            }

            return errorMessage;
        }

        /// <summary>
        /// Fill the response with the model settlement,
        /// Action code sent
        /// </summary>
        /// <param name="responseParameter"></param>
        private void FillResponseIfSettlementNotSucess(R responseParameter)
        {
            // Reports the batch as loaded by CheckTransactionBatch, together with the settlement
            // error action code.
            responseParameter.BatchID = transactionBatch.BatchId.ToString("0");
            responseParameter.BatchStatus = transactionBatch.Status.ToString();
            responseParameter.MWActionCode = Convert.ToString((int)MWActionCode.SettlementError);
        }
        #endregion

        #region Validation

        /// <summary>
        /// Check transaction request is log or not
        /// </summary>
        /// <param name="requestParameter"></param>
        /// <param name="currentHost"></param>
        private bool IsLogTransaction(T requestParameter, HostsCommunicator currentHost)
        {
            // MT0904 with PC970000, and every MT0320 (the batch upload messages built by the auto
            // batch), are not logged as transactions.
            if ((requestParameter.MessageTypeID == MessageTypeConstants.MT0904 && requestParameter.ProcessingCode == ProcessingCodeConstants.PC970000) ||
                requestParameter.MessageTypeID == MessageTypeConstants.MT0320)
            {
                return false;
            }
            // To not to log GetContract
            else if (currentHost != null && currentHost.MessageFormat == MessageFormat.ISO8583AMerchantData && requestParameter.ProcessingCode != ProcessingCodeConstants.PC000000)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region Localization

        protected String GetNotificationMessage(NotificationMessagesEnum messageKey, CUBELang lang)
        {
            // The resource lookup uses the culture for the given language. A missing or
            // whitespace-only resource returns an empty string, never null.
            CultureInfo culture = GetCulture(lang);

            object str = NotificationMessages.ResourceManager.GetObject(messageKey.ToString(), culture);
            if (str != null && !string.IsNullOrWhiteSpace(str.ToString()))
            {
                return str.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Currency first: ("10.00", "USD") gives "USD 10.00".
        /// </summary>
        protected string FormatAmount(string amount, string currencyCode)
        {
            return string.Format("{0} {1}", currencyCode, amount);
        }

        /// <summary>
        /// Amount first for Arabic text: ("10.00", "USD") gives "10.00 USD".
        /// </summary>
        protected string FormatAmountForArabic(string amount, string currencyCode)
        {
            return string.Format("{0} {1}", amount, currencyCode);
        }

        #endregion

        #region Channel Mapping

        private Int32 MapTransactionTypeToChannel(Int32 typeId)
        {
            // Zero, negative and unmapped type ids all give 0.
            Int32 result = 0;

            if (typeId > 0)
            {
                if (typeId == MessageTypeConstants.MT200)
                {
                    result = (Int32)TransactionChannel.POS;
                }
                else if (typeId == MessageTypeConstants.MT700)
                {
                    result = (Int32)TransactionChannel.SMS;
                }
                else if (typeId == MessageTypeConstants.MT600)
                {
                    result = (Int32)TransactionChannel.AppLinkAndQRC;
                }
                else if (typeId == MessageTypeConstants.MT220)
                {
                    result = (Int32)TransactionChannel.Pos_Simulator;
                }
            }

            return result;
        }


        #endregion

        #region QR Transaction


        /// <summary>
        /// Compose the data to be sent on web request
        /// </summary>
        /// <param name="requestParameters"></param>
        /// <returns></returns>
        private String ComposeData(Dictionary<string, string> requestParameters)
        {
            // Both a null and an empty dictionary give an empty string.
            if (requestParameters == null)
            {
                return string.Empty;
            }
            String data = String.Empty;

            // Keys are sorted, so the output doesn't depend on insertion order. For example, {b=2,
            // a=1} gives "a=1&b=2". Values are added as they are, with no encoding.
            requestParameters = requestParameters.OrderBy(pair => pair.Key).ToDictionary(pair => pair.Key, pair => pair.Value);

            foreach (KeyValuePair<string, string> paramPair in requestParameters)
            {
                data += String.Format("{0}={1}&", paramPair.Key, paramPair.Value);
            }

            // Trimming removes the '&' left after the last pair.
            return data.Trim('&');
        }

        private void CheckActivityForMerchantAndTerminal()
        {
            // The activity check always runs for the POS channel, whatever channel the request
            // came from.
            CheckActivityMerchantAndTerminalReq checkReq = new CheckActivityMerchantAndTerminalReq
            {
                CurrentMerchant = transactionMerchant,
                CurrentTerminal = transactionTerminal,
                CheckForChannel = TransactionChannel.POS
            };
            var checkResult = new CheckActivityMerchantAndTerminal().ExecuteOperation(checkReq);
            // isRequestValid is set before the throw, so it records the result on the failing path
            // too.
            isRequestValid = checkResult.IsValid;
            if (!checkResult.IsValid)
            {
                throw new SOLRANEXBusinessException(GetErrorMessage(ErrorMessagesEnum.MerchantAndTerminalNotActivated));
            }
        }
        #endregion
    }
}
