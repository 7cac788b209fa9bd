/*
 * Refunds a card or MoMoPay transaction, either a master or a single sub-merchant transaction, by
 * sending a refund request to the master transaction's host through ExecuteTransaction. Before
 * sending, it checks that the target transaction exists and succeeded, runs the refund eligibility
 * check and confirms that the merchant and its default terminal are active for the transaction's
 * channel. Each outcome is recorded as a MomoPayRefundTxnDetails row. For a successful
 * sub-merchant refund, it also writes a settlement-after-delivery refund record. Once every
 * sub-merchant amount under the master is refunded, it stores an aggregate refund transaction and
 * updates shadow balances. Every path, including exceptions, ends by saving the communication log
 * from the ExternalRequest, ExternalResponse and InternalResponse values set on the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.BalanceManagement;
using Common.Message.CubeMessages;
using Common.Message.Framework.core;
using Common.Message.MoMoPayManagement;
using Framework.Interfaces;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using Framework.Manager;
using Common.Constants.Resources;
using SOLRANEX.Utilities.Core;
using System.Transactions;

namespace Framework.Core
{
    /// <summary>
    /// Both generic parameters need parameterless constructors so that ExecuteOperation can create
    /// the response with new R() before any work starts, and the catch block always has an object
    /// to serialize.
    /// </summary>
    public class CubeRefundTransaction<T, R> : SOLRANEXOperationBase<T, R>
                                    where T : CubeRefundReq, new()
                                    where R : CubeRefundRes, new()
    {

        #region Class Variables

        /// <summary>
        /// Receives the log id from each SaveCommunicationLogsAndExceptionLogs call; a later save
        /// in the same run overwrites the earlier id.
        /// </summary>
        private long currCommunicationLogId;

        #endregion

        /// <summary>
        /// Runs validation, the host call and the bookkeeping in one try block. Any exception is
        /// added to ListExceptionDetails, logged and rethrown to the caller, so callers see
        /// failures as exceptions rather than as a failure response.
        /// </summary>
        public override R ExecuteOperation(T requestParameter)
        {
            // Created before the try so that the catch block can serialize it even when the
            // failure happens before any field is set.
            R response = new R();

            try
            {

                TransactionData transaction = null;
                // IsMaster picks which id identifies the transaction being refunded:
                // MasterTransactionId for a whole master refund, TransactionId for one
                // sub-merchant part. A missing id becomes 0 through GetValueOrDefault and is then
                // handled by the null check below.
                if (requestParameter.IsMaster)
                    transaction = TransactionDBHelper.GetTransaction(requestParameter.MasterTransactionId.GetValueOrDefault());
                else
                    transaction = TransactionDBHelper.GetTransaction(requestParameter.TransactionId.GetValueOrDefault());
                if (transaction == null)
                {
                    throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
                }
                // Only a transaction with ResponseCode exactly 0 can be refunded; a null code or
                // any nonzero code is rejected as a business error.
                if (!transaction.ResponseCode.HasValue || transaction.ResponseCode != 0)
                {
                    throw new SOLRANEXBusinessException(MwServerConstants.TransactionIsNotValidToRefund);
                }
                // The merchant comes from the request's MerchantId, not from the stored
                // transaction, and its default terminal is used for the activity check and for the
                // refund detail rows.
                Merchant merchant = MerchantDBHelper.GetMerchantByMerchantId(requestParameter.MerchantId, false);
                Terminal terminal = TerminalDBHelper.GetOneDefaultTerminalByMerchantRefId(merchant.MerchantRefId);
                int? decimalFraction = CurrencyManagement.GetDecimalFraction(transaction.CurrencyId != null ? (int?)transaction.CurrencyId.Value : null);
                // The master transaction is loaded from MasterTransactionId even when a
                // sub-merchant transaction is being refunded. The card number, terminal, merchant,
                // receipt number and host of the outgoing request all come from this master
                // record.
                var masterTransactionData = TransactionDBHelper.GetTransaction(requestParameter.MasterTransactionId.GetValueOrDefault());
                var currentHost = HostsDBHelper.GetHost((long)masterTransactionData.HostRefId.GetValueOrDefault());
                // The base-class message format and type are set only when the host is found;
                // otherwise they keep their previous values.
                if (currentHost != null)
                {
                    MessageFormatId = currentHost.CommunicationMessageFormatId.GetValueOrDefault();
                    MessageTypeId = currentHost.CommuncationMessageTypeId.GetValueOrDefault();
                }
                var checkTransactionForRefund = new CheckTransactionForRefund();
                // The refund amount checked here, and sent to the host below, is the sum of the
                // base amount, the delivery amount and the logistic fees, with missing optional
                // parts counted as 0. For example, 100 + 20 + 5 gives 125.
                CheckTransactionForRefundRes checkTransactionForRefundRes = checkTransactionForRefund.ExecuteOperation(new CheckTransactionForRefundReq
                {
                    Amount = requestParameter.TransactionAmount + requestParameter.TransactionDeliveryAmount.GetValueOrDefault() + requestParameter.TransactionLogisticFees.GetValueOrDefault(),
                    BankId = merchant.BankId,
                    TotalAmountRefunded = transaction.TotalAmountRefunded,
                    TransactionId = transaction.ID,
                    TxnTypeId = transaction.TxnTypeId,
                    Merchant = merchant,
                    HostRefId = transaction.HostRefId,
                    TxnDate = transaction.Date,
                    IsRefunded = transaction.IsRefunded,
                    TransactionAmount = requestParameter.TransactionAmount + requestParameter.TransactionDeliveryAmount.GetValueOrDefault() + requestParameter.TransactionLogisticFees.GetValueOrDefault()
                });

                // The channel comes from the cached transaction-type list. If no type matches,
                // FirstOrDefault yields 0. Enum.TryParse accepts any numeric string, so
                // channelResult then holds the enum value for 0.
                int channel = CacheManager.Instance.TransactionTypesList.Where(x => x.TransactionTypeId == transaction.TxnTypeId).Select(x => x.TransactionChannel).FirstOrDefault();
                Enum.TryParse(channel.ToString(), out TransactionChannel channelResult);

                var checkMerAndTer = new CheckActivityMerchantAndTerminal().ExecuteOperation(new CheckActivityMerchantAndTerminalReq()
                {
                    CurrentMerchant = merchant,
                    CurrentTerminal = terminal,
                    CheckForChannel = channelResult
                });
                // An inactive merchant or terminal stops the refund before anything is sent to the
                // host.
                if (!checkMerAndTer.IsValid)
                {
                    throw new SOLRANEXBusinessException(MwServerConstants.InActiveMerchantOrTerminal);
                }

                RefundTransactionDetails refundTransactionDetails = new RefundTransactionDetails();
                FillRefundTransactionDetails(refundTransactionDetails);

                var request = new ExecuteTransactionReq
                {
                    PAN = masterTransactionData.CardNo,
                    AmountTrxn = (requestParameter.TransactionAmount + requestParameter.TransactionDeliveryAmount.GetValueOrDefault() + requestParameter.TransactionLogisticFees.GetValueOrDefault()).ToString(),
                    DateTimeLocalTrxn = System.DateTime.Now.ToString("yyMMddHHmmss"),
                    CardAcceptorTerminalID = masterTransactionData.TerminalId.ToString("0"),
                    CardAcceptorIDcode = masterTransactionData.MerchantId.GetValueOrDefault().ToString("0"),
                    SystemTraceNr = new Random().Next(0, 9999).ToString("D4"),
                    TransactionNo = masterTransactionData.ExternalReceiptNo,
                    CurrencyCodeTrxn = transaction.CurrencyId.GetValueOrDefault().ToString(),
                    HostID = currentHost.HostId.Value,
                    ProcessingCode = MiGSConstants.refundPC,
                    POSEntryMode = MwServerConstants.ManualEntryMode,
                    MessageTypeID = MiGSConstants.MTID,
                    IsWebRequest = true,
                    OriginalTransactionId = masterTransactionData.ID,
                    CardHolderName = masterTransactionData.CardHolderName,
                    MerchantReference = transaction.URN

                };
                // For the VisionPlus payment message format, the receipt number is passed again
                // through Convert.ToString, which turns a null into an empty string.
                if (currentHost.CommunicationMessageFormatName == MessageFormat.VisionPlusPayment.ToString())
                {
                    request.TransactionNo = Convert.ToString(masterTransactionData.ExternalReceiptNo);
                }

                // The refund reason and source come from FillRefundTransactionDetails.
                // RefundUserCreatorId is copied as that method leaves it, at its default value.
                request.RefundReason = refundTransactionDetails.RefundReason;
                request.RefundSource = refundTransactionDetails.RefundSource;
                request.RefundUserCreatorId = refundTransactionDetails.RefundUserCreatorId;

                // AllowAnonymous is set because this internal call carries no user session of its
                // own.
                var executeTransaction_Inst = new ExecuteTransaction() { AllowAnonymous = true };

                // The request and the host response are serialized around the call so the
                // communication log holds exactly what was sent and received. If the call throws,
                // ExternalResponse is not updated before the catch block logs.
                ExternalRequest = JsonConvert.SerializeObject(request);
                var cubeTransactionRes = executeTransaction_Inst.ExecuteOperation(request);
                ExternalResponse = JsonConvert.SerializeObject(cubeTransactionRes);

                // Any action code other than the success code counts as a host rejection. A Stage
                // 8 row with Status 2 and the returned code as its reason is saved, and the
                // response is still filled and returned below without throwing.
                if (cubeTransactionRes.ActionCode != MiGSConstants.SuccessActionCode)
                {
                    //In case failure
                    MomoPayRefundTxnDetailsDbHelper.SaveMomoPayRefundTxnDetails(new MomoPayRefundTxnDetails()
                    {
                        MasterTransactionId = requestParameter.MasterTransactionId,
                        TransactionId = requestParameter.TransactionId,
                        MerchantRefId = merchant.MerchantRefId,
                        TerminalNodeId = terminal.NodeId,
                        Stage = 8,
                        Status = 2,
                        Reason = "Execute transaction action code = " + cubeTransactionRes.ActionCode,
                        DateTime = DateTime.Now,
                        TransactionAmount = requestParameter.TransactionAmount,
                        TransactionDeliveryAmount = requestParameter.TransactionDeliveryAmount,
                        TransactionLogisticFees = requestParameter.TransactionLogisticFees
                    });
                    // Serialized before the response fields are set, so this log entry holds the
                    // default response. The common code after the if block then logs a second time
                    // with the filled response.
                    InternalResponse = JsonConvert.SerializeObject(response);
                    CommunicationLog failureCommunicationLogObj = FillCommunicationLogObj(requestParameter);
                    SaveCommunicationLogsAndExceptionLogs(failureCommunicationLogObj, out currCommunicationLogId);
                }
                else
                {
                    // The settlement and aggregation steps run only for a sub-merchant refund; a
                    // master refund goes straight to the success detail row.
                    if (!requestParameter.IsMaster)
                    {
                        MomoPaySettelmentAfterDelivery oldMomoPaySettelmentAfterDelivery = MomoPaySettelmentAfterDeliveryDbHelper.GetByTxnIdAndMerchantRefId(requestParameter.TransactionId.GetValueOrDefault());
                        // The refund settlement row links to the original delivery settlement
                        // through OriginalId and takes the host's SystemReference as its
                        // transaction id. Without an original row, no refund row is written.
                        if (oldMomoPaySettelmentAfterDelivery != null)
                        {
                            //Save momoPayment settelment after delivery
                            MomoPaySettelmentAfterDeliveryDbHelper.SaveMomoPaySettelmentAfterDelivery(new MomoPaySettelmentAfterDelivery()
                            {
                                IsRefund = true,
                                OriginalId = oldMomoPaySettelmentAfterDelivery.Id,
                                TransactionId = cubeTransactionRes.SystemReference,
                                TerminalNodeId = oldMomoPaySettelmentAfterDelivery.TerminalNodeId,
                                MerchantRefId = oldMomoPaySettelmentAfterDelivery.MerchantRefId,
                                MasterTransactionId = oldMomoPaySettelmentAfterDelivery.MasterTransactionId,
                                Amount = requestParameter.TransactionAmount,
                                DeliveryAmount = requestParameter.TransactionDeliveryAmount.GetValueOrDefault(),
                                LogisticFeesAmount = requestParameter.TransactionLogisticFees.GetValueOrDefault()
                            });
                        }
                        //Check if all sub merchants of the original transaction are refunded
                        List<MomoPaySettelmentAfterDelivery> recodsTransactionRefunds = MomoPaySettelmentAfterDeliveryDbHelper.GetAllMasterTransactionSubMerchantsData(requestParameter.MasterTransactionId.GetValueOrDefault());
                        // Rows with DeliveryOriginalId are taken as the original sub-merchant
                        // amounts, and rows with OriginalId as refunds. If their Amount sums
                        // match, the master counts as fully refunded. For example, originals 100
                        // and 50 against refunds 100 and 50 give 150 = 150, so aggregation runs;
                        // with only the 100 refunded, 150 ≠ 100 and nothing more is stored.
                        if (recodsTransactionRefunds?.Any() == true)
                        {
                            var recodsTransactions = recodsTransactionRefunds.Where(x => x.DeliveryOriginalId.HasValue).ToList();
                            var recodsRefunds = recodsTransactionRefunds.Where(x => x.OriginalId.HasValue).ToList();
                            if (recodsTransactions.Sum(x => x.Amount) == recodsRefunds.Sum(x => x.Amount))
                            {
                                // The aggregate rows use the master transaction's own merchant and
                                // terminal, which can differ from the request's merchant used
                                // earlier.
                                var Merchant = MerchantDBHelper.GetMerchant((long)masterTransactionData.MerchantRefId.GetValueOrDefault(), false);
                                var Terminal = TerminalDBHelper.GetTerminal(masterTransactionData.TerminalNodeId.GetValueOrDefault());
                                //Save sum of transactions refund
                                MomoPaySettelmentAfterDeliveryDbHelper.SaveMomoPaySettelmentAfterDelivery(new MomoPaySettelmentAfterDelivery()
                                {
                                    IsRefund = true,
                                    LogisticFeesAmount = recodsRefunds.Sum(x => x.LogisticFeesAmount),
                                    Amount = recodsRefunds.Sum(x => x.Amount),
                                    DeliveryAmount = recodsRefunds.Sum(x => x.DeliveryAmount),
                                    MerchantRefId = Merchant.MerchantRefId,
                                    TerminalNodeId = Terminal.NodeId,
                                    MasterTransactionId = masterTransactionData.ID,
                                    TransactionId = masterTransactionData.ID
                                });
                                //Save Transaction
                                Common.DbPropertyLayer.Transaction transactionDataStored = StoreTransaction(Merchant, Terminal, Convert.ToInt64(masterTransactionData.Amount.GetValueOrDefault()), masterTransactionData.CurrencyId.GetValueOrDefault(), masterTransactionData.URN, currentHost.HostRefId);
                                //Save Shadow balance
                                StoreAMSTransaction(Merchant, Terminal, transactionDataStored, Convert.ToInt64(transactionDataStored.Amount.GetValueOrDefault()), masterTransactionData.Amount.GetValueOrDefault());
                            }
                        }
                    }
                    // Both master and sub-merchant refunds record a Stage 8, Status 1 row. Its
                    // TransactionId is the host's SystemReference rather than the requested
                    // transaction id.
                    MomoPayRefundTxnDetailsDbHelper.SaveMomoPayRefundTxnDetails(new MomoPayRefundTxnDetails()
                    {
                        MasterTransactionId = requestParameter.MasterTransactionId,
                        TransactionId = cubeTransactionRes.SystemReference,
                        MerchantRefId = merchant.MerchantRefId,
                        TerminalNodeId = terminal.NodeId,
                        Stage = 8,
                        Status = 1,
                        DateTime = DateTime.Now,
                        TransactionAmount = requestParameter.TransactionAmount,
                        TransactionDeliveryAmount = requestParameter.TransactionDeliveryAmount,
                        TransactionLogisticFees = requestParameter.TransactionLogisticFees
                    });
                }
                response.ActionCode = cubeTransactionRes.ActionCode;
                // Success is taken from the host response's Success flag, separately from the
                // action-code comparison above.
                response.Success = cubeTransactionRes.Success ? SuccessEnum.Success : SuccessEnum.Failure;
                response.TransactionId = cubeTransactionRes.SystemReference.ToString();

                InternalResponse = JsonConvert.SerializeObject(response);

                CommunicationLog communicationLogObj = FillCommunicationLogObj(requestParameter);
                SaveCommunicationLogsAndExceptionLogs(communicationLogObj, out currCommunicationLogId);

                return response;
            }
            catch (Exception ex)
            {
                ListExceptionDetails.Add(new ExceptionDetails(ex));
                InternalResponse = JsonConvert.SerializeObject(response);
                CommunicationLog communicationLogObj = FillCommunicationLogObj(requestParameter);
                SaveCommunicationLogsAndExceptionLogs(communicationLogObj, out currCommunicationLogId);
                // A bare throw rethrows the same exception with its original stack trace after the
                // log is saved.
                throw;
            }
        }

        #region Private Methods

        /// <summary>
        /// Sets a fixed reason text and the Channel source; RefundUserCreatorId is left untouched.
        /// </summary>
        private void FillRefundTransactionDetails(RefundTransactionDetails transactionDetails)
        {
            transactionDetails.RefundReason = "MomoPay Refund Transaction";
            transactionDetails.RefundSource = (int)Source.Channel;
        }

        /// <summary>
        /// Inserts a successful refund transaction row for the fully refunded master and returns it
        /// with its new ID and the merchant's MoMoPay mobile number. The amount arrives as a whole
        /// number and is stored as a decimal.
        /// </summary>
        private Common.DbPropertyLayer.Transaction StoreTransaction(Merchant merchant, Terminal terminal, long amountTxn, int currencyCode, string merchantReference, int hostRefID)
        {
            System.DateTime newDateTime;
            // Only the UAT environment takes the time from GetDateTimeZone for the merchant's
            // bank; all other environments use the server's local time.
            if (SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.UAT.ToString())
            {
                newDateTime = GetDateTimeZone(default(decimal?), merchant.BankId);
            }
            else
            {
                newDateTime = DateTime.Now;
            }

            long id = 0;
            Common.DbPropertyLayer.Transaction trxData = null;
            // TransactionScopeOption.Required joins an ambient transaction if one exists,
            // otherwise it starts a new one at ReadCommitted. The insert and the channel fetch
            // commit only if Complete is reached; an exception before Complete makes the dispose
            // roll back.
            TransactionScope oTrxScope = new TransactionScope(TransactionScopeOption.Required, new TransactionOptions { IsolationLevel = IsolationLevel.ReadCommitted });
            using (oTrxScope)
            {
                trxData = new Common.DbPropertyLayer.Transaction();
                trxData.Date = newDateTime;
                trxData.Amount = Convert.ToDecimal(amountTxn);
                trxData.MerchantId = merchant.MerchantId;
                trxData.MerchantRefId = merchant.MerchantRefId;
                trxData.TerminalId = terminal.TerminalId;
                trxData.TerminalNodeId = terminal.NodeId;
                trxData.CurrencyId = (short)currencyCode;
                trxData.ResponseCode = Convert.ToInt32(MiGSConstants.SuccessActionCode);
                trxData.TxnTypeId = (int)TRXTypes.Refund;
                trxData.MerchantName = merchant.MerchantName;
                trxData.AggregatorId = merchant.AggregatorId;
                trxData.IsRefund = true;
                trxData.HostRefId = hostRefID;
                trxData.URN = merchantReference;
                id = TransactionDBHelper.SaveTransaction(trxData);
                // The returned object carries the new database id, which StoreAMSTransaction
                // passes on as TrxnId.
                trxData.ID = id;
                var momoPayAccount = MomoPayAccountDbHelper.GetMomoPayAccount(merchant.MomoPayAccountId.GetValueOrDefault());
                // CardNo is set after the save call, on the returned object. A missing MoMoPay
                // account leaves it null.
                trxData.CardNo = momoPayAccount?.MomoPayMobileNumber;

                new FetchMerchantChannel().ExecuteOperation(new FetchMerchantChannelReq() { Merchant = merchant });

                // Complete must be the last step inside the using block; work placed after it
                // would no longer be protected by the rollback.
                oTrxScope.Complete();
            }
            return trxData;
        }

        /// <summary>
        /// Updates shadow balances for the aggregate refund by first running the limit check and
        /// then the success step, with the same request data and an MDR of 0.
        /// </summary>
        private void StoreAMSTransaction(Merchant merchant, Terminal terminal, Common.DbPropertyLayer.Transaction transaction, long amount, decimal netAmount)
        {
            // A value that is missing or not a valid boolean parses as false, so flooring happens
            // only when the bank's parameter is set to a true boolean value.
            Boolean.TryParse(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.NotAllowedForPts, merchant.BankId), out bool floorFlag);

            // Flooring drops the fractional part of the net amount, for example 150.75 becomes
            // 150, while the whole-number transaction amount is left as it is.
            if (floorFlag)
                netAmount = Math.Floor(netAmount);

            ValidateShadowBalance validateShadowBalance = new ValidateShadowBalance();
            // The limit check runs before the success update, so a limit failure that throws stops
            // the balance update.
            validateShadowBalance.ShadowBalanceCheckLimit(new ValidateShadowBalanceReq
            {
                CurrencyId = transaction.CurrencyId,
                CurrentMerchant = merchant,
                MDRValue = 0,
                TxnAmount = amount.ToString(),
                NetAmount = netAmount,
                TerminalId = terminal.TerminalId.ToString(),
                Transaction = transaction,
                TrxnId = transaction.ID,
                TxnTypeId = (int)TRXTypes.Refund
            }, isFromOnUs: false);

            // Only this second call sets IsSetNetAmount, which marks the request for the success
            // step; the limit check above leaves it unset.
            validateShadowBalance.ShadowBalanceSuccess(new ValidateShadowBalanceReq
            {
                CurrencyId = transaction.CurrencyId,
                CurrentMerchant = merchant,
                MDRValue = 0,
                TxnAmount = amount.ToString(),
                NetAmount = netAmount,
                TerminalId = terminal.TerminalId.ToString(),
                Transaction = transaction,
                TrxnId = transaction.ID,
                TxnTypeId = (int)TRXTypes.Refund,
                IsSetNetAmount = true
            }, fromBalanceRecon: false);
        }
        #endregion
    }
}
