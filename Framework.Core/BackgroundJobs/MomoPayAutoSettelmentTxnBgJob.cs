/*
 * Pays merchants, through their MoMo Pay accounts, the net amount of transactions whose settlement
 * falls due today. SettleMomoPayTransactions loads the due items and skips any that already have a
 * pending callback, an unsettled-flag of true on the AMS record, or an unsuccessful transaction.
 * For each remaining item it subtracts refunds and commission, sends a Transfer through the
 * merchant bank's UPSM host, and on 202 Accepted records a pending callback both in the database
 * and in MoMoPayCallBackManager.PendingRequests. The request and response text sit in static
 * properties that timestamp themselves on assignment. FillCommunicationLogObj and
 * SaveCommunicationLogsAndExceptionLogs then write an encrypted communication log, and exceptions
 * are logged on a background task. All of this state is static, so every item and every call
 * shares it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web;
using Common.Constants;
using Common.Constants.Definitions;
using Common.DbPropertyLayer;
using Common.Message.IntegrationMessages;
using Common.Message.IntegrationMessages.MOMOPay;
using Common.Message.Message.CommonMessage;
using Common.Message.Message.FrameworkMessage;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Security;
using Framework.Definitions;
using Framework.Interfaces;
using Framework.Manager;
using SOLRANEX.Utilities;
using System.Threading;

namespace Framework.Core.BackgroundJobs
{
    public class MomoPayAutoSettelmentTxnBgJob
    {

        /// <summary>
        /// Exception entries that LogException writes for each saved communication log, together
        /// with the log id it is given.
        /// </summary>
        private static List<ExceptionDetails> ListExceptionDetails { get; set; } =
            new List<ExceptionDetails>();
        private static string _InternalRequest;
        private static string _InternalResponse;
        private static string _ExternalRequest;
        private static string _ExternalResponse;

        /// <summary>
        /// Each setter of these four properties stores the value and also stamps the matching
        /// *LogDateTime field with the local time. The stamp uses a 12-hour clock with milliseconds
        /// and an AM/PM marker. SaveCommunicationLogsAndExceptionLogs later sends each stamp with
        /// its message.
        /// </summary>
        protected static string InternalRequest
        {
            get { return _InternalRequest; }
            set
            {
                InternalRequestLogDateTime = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt");
                _InternalRequest = value;
            }
        }

        protected static string InternalResponse
        {
            get { return _InternalResponse; }
            set
            {
                InternalResponseLogDateTime = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt");
                _InternalResponse = value;
            }
        }

        protected static string ExternalRequest
        {
            get { return _ExternalRequest; }
            set
            {
                ExternalRequestLogDateTime = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt");
                _ExternalRequest = value;
            }
        }

        protected static string ExternalResponse
        {
            get { return _ExternalResponse; }
            set
            {
                ExternalResponseLogDateTime = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt");
                _ExternalResponse = value;
            }
        }

        private static string InternalRequestLogDateTime { get; set; }
        private static string InternalResponseLogDateTime { get; set; }
        private static string ExternalRequestLogDateTime { get; set; }
        private static string ExternalResponseLogDateTime { get; set; }

        /// <summary>
        /// Returns null when there is no current HTTP request, and an empty string if reading the
        /// address throws.
        /// </summary>
        private static string clientIpAddress
        {
            get
            {
                try
                {
                    return System.Web.HttpContext.Current?.Request?.UserHostAddress;
                }
                catch (Exception)
                {
                    return string.Empty;
                }

            }
        }

        /// <summary>
        /// Receives, through the out parameter, the id of the most recent communication log saved
        /// by SaveCommunicationLogsAndExceptionLogs.
        /// </summary>
        private static long currCommunicationLog = 0;
        private static long MasterTransactionId { get; set; }
        /// <summary>
        /// Set from the chosen host only when a UPSM host is found, and read by both log writers
        /// whatever value they hold at that moment.
        /// </summary>
        private static int MessageTypeId { get; set; }
        private static int MessageFormatId { get; set; }

        /// <summary>
        /// Processes settlement items one at a time. An item is skipped at the first failed check:
        /// it already has a pending callback, it has no AMS record, that record has no merchant or
        /// is already settled, or its transaction is missing or has a non-zero ResponseCode. The
        /// communication log is saved only for items that pass all of these checks.
        /// </summary>
        public static void SettleMomoPayTransactions()
        {
            DateTime dueDate = DateTime.Now.Date;
            List<MomoPayAutoSettelmentTransactions> lstMomoPayAutoSettelmentTxns = MomoPayAutoSettelmentTransactionsDbHelper.GetDueDateTransactions(dueDate);
            if (lstMomoPayAutoSettelmentTxns != null && lstMomoPayAutoSettelmentTxns.Any())
            {
                foreach (MomoPayAutoSettelmentTransactions item in lstMomoPayAutoSettelmentTxns)
                {
                    // Waits two seconds before each item, so a run of 10 items takes at least 20
                    // seconds before any other work is counted.
                    Thread.Sleep((int)TimeSpan.FromSeconds(2).TotalMilliseconds);

                    InternalRequest = JsonConvert.SerializeObject(item);
                    // Checks the in-memory pending callbacks by transaction id so that a transfer
                    // still awaiting its callback is not sent again. If PendingRequests is null,
                    // the item is skipped as well.
                    if (MoMoPayCallBackManager.PendingRequests != null && !MoMoPayCallBackManager.PendingRequests.Any(x => x.Value.TransactionId == item.TransactionId))
                    {
                        AMSTransactions amsTransaction = AMSTransactionsDBHelper.GetAMSTransactionByTxnId(item.TransactionId);
                        if (amsTransaction != null && amsTransaction.MerchantRefID != null && !amsTransaction.IsSettled)
                        {
                            Transaction transaction = TransactionDBHelper.GetTransaction(item.TransactionId);
                            if (transaction != null && transaction.ResponseCode == 0)
                            {
                                decimal totalRefundedAmount = 0, refundedAmount = 0, transferedAmount = 0;
                                if (item.IsRefund)
                                {
                                    List<TransactionData> refundedTransactions =
                                        TransactionDBHelper.GetTransactionByOriginalTxnId(item.TransactionId); //all refund transactions done on this transaction
                                    if (refundedTransactions != null && refundedTransactions.Any())
                                    {
                                        // Keeps only rows whose type is TransactionType.OUT, so
                                        // refund requests that never completed do not reduce the
                                        // payout.
                                        refundedTransactions = refundedTransactions.Where(x => x.TxnTypeId == (int)Constants.TransactionType.OUT).ToList(); //only real refund, not refund request
                                        totalRefundedAmount = refundedTransactions.Sum(x => x.Amount) ?? 0;
                                    }
                                }
                                // Net payout in minor units. For example, a NetAmount of 10000
                                // with refunds of 2500 gives 7500. Zero or a negative result sends
                                // nothing, but the log is still saved.
                                refundedAmount = (amsTransaction.NetAmount) - (totalRefundedAmount);//to make payment to customer => (Transaction's Amount - Total Refund Amount)
                                if (refundedAmount > 0)
                                {
                                    int? merchantRefID = amsTransaction.MerchantRefID;
                                    Merchant merchant = MerchantDBHelper.GetMerchant(merchantRefID ?? -1); //Get merchant by Merchant Ref Id
                                    // Resolves to MessageFormat.Undefined when no host has the
                                    // UPSM format and the merchant's BankId. In that case no
                                    // transfer is attempted.
                                    MessageFormat messageFormatOfBank =
                                        MWServer.Instance?.HostsFactory?.HostsList?.
                                            Where(s => s.MessageFormat == MessageFormat.UPSM &&
                                                       s.BankId == merchant?.BankId
                                                ).FirstOrDefault()?.MessageFormat ?? MessageFormat.Undefined;
                                    if (messageFormatOfBank == MessageFormat.UPSM)
                                    {
                                        // Repeats the same lookup to get the host object itself,
                                        // which both sends the transfer and provides the ids used
                                        // in the logs.
                                        var host = MWServer.Instance?.HostsFactory?.HostsList?.
                                            Where(s => s.MessageFormat == MessageFormat.UPSM &&
                                                       s.BankId == merchant?.BankId).FirstOrDefault();
                                        if (host != null)
                                        {
                                            MessageTypeId = (int)host.MessageType;
                                            MessageFormatId = (int)host.MessageFormat;
                                            // This GUID is sent as RequestReferenceId and is also
                                            // the key of the pending callback. That is how a later
                                            // callback can be matched to this transfer.
                                            Guid requestGuidId = Guid.NewGuid();

                                            MOMOPayConfigurations momoPayConfigurations = new MOMOPayConfigurations
                                            {
                                                TransactionType = MOMOPayConstants.MOMOPayTransactionType.Transfer,
                                                RequestReferenceId = requestGuidId.ToString(),
                                            };
                                            long momoPayAccountId = merchant.MomoPayAccountId ?? 0;
                                            MomoPayAccount momoPayAccount =
                                                MomoPayAccountDbHelper.GetMomoPayAccount(momoPayAccountId);
                                            // Moves to the next item without saving any
                                            // communication log for this one.
                                            if (momoPayAccount == null)
                                                continue;
                                            if (!string.IsNullOrEmpty(momoPayAccount?.APIUserId) && !string.IsNullOrEmpty(momoPayAccount?.APIUserPassword))
                                            {
                                                // Chained assignment: the account's credentials are
                                                // written both to the shared host object and to this
                                                // request's configuration. This happens only when
                                                // both the user id and the password are present.
                                                // Otherwise the host keeps whatever credentials it
                                                // already held.
                                                host.APIUserId = momoPayConfigurations.MomoPayApiUser = momoPayAccount.APIUserId;
                                                host.APIUserPassword = momoPayConfigurations.MomoPayApiPassword = momoPayAccount.APIUserPassword;
                                            }
                                            int decimalFraction =
                                                CurrencyManagement.GetDecimalFraction(
                                                    (int?)transaction.CurrencyId);
                                            MomoPayTransactionCommission momoPayTransactionCommission = MomoPayTransactionCommissionDbHelper.GetMomoPayTransactionCommissionByTxnId(transaction.ID);
                                            // Commission is taken from the payout only when a
                                            // commission record exists. Otherwise transferedAmount
                                            // stays 0.
                                            transferedAmount = momoPayTransactionCommission?.CommissionAmount ?? transferedAmount;
                                            // Converts the payout into currency units using the
                                            // currency's decimal fraction. For example, 7500 minus
                                            // a commission of 300 passes 7200 to
                                            // ConvertFromPiaster.
                                            var amountInCurrency = AmountConverter.ConvertFromPiaster(refundedAmount - transferedAmount, decimalFraction);

                                            TransferReq request = new TransferReq
                                            {
                                                amount = AmountConverter.ToString(amountInCurrency),
                                                currency = CacheManager.Instance.CurrencyList
                                                    .FirstOrDefault(s => s.Id == ((int?)transaction.CurrencyId ?? default(int?)))?.Describtion,
                                                externalId = transaction.ID.ToString(),
                                                payee = new Payer
                                                {
                                                    partyId = momoPayAccount.MomoPayMobileNumber,
                                                    partyIdType = "MSISDN"
                                                },
                                                payeeNote = amountInCurrency.ToString(),
                                                payerMessage =
                                                    $"Transfer for transaction id {transaction.ID} with total amount {AmountConverter.ConvertFromPiaster(amsTransaction.Amount, decimalFraction)}, refund amount {totalRefundedAmount} net amount {amountInCurrency.ToString()} original trx ID {transaction.ExternalReceiptNo}  URN {transaction.URN}",
                                            };
                                            // Replaces the amount-only payeeNote set above with
                                            // the full descriptive payerMessage, so both fields
                                            // carry the same text.
                                            request.payeeNote = request.payerMessage;
                                            // Serialized before sending so that the exact request
                                            // goes both into the communication log and into the
                                            // callback record's RequestStr.
                                            ExternalRequest = JsonConvert.SerializeObject(request);
                                            var hostResponse = host.SendMessage(request, momoPayConfigurations);
                                            ExternalResponse = JsonConvert.SerializeObject(hostResponse);
                                            // A direct cast, so a non-null response of any other
                                            // type throws InvalidCastException. A null response
                                            // passes through and fails the check below.
                                            var response = (MOMOPayExternalRes)hostResponse;
                                            // Only 202 Accepted registers a callback. Any other
                                            // status leaves the item unsettled, and it is not
                                            // marked pending, so a later run will pick it up
                                            // again.
                                            if (response != null && response.ResponseCode == HttpStatusCode.Accepted)
                                            {
                                                MomoPayCallBackRequest momoPayCallBackRequest = new MomoPayCallBackRequest()
                                                {
                                                    IdGuid = requestGuidId,
                                                    CallBackType = (int)MomoPayCallBackType.TransferCallBack,
                                                    CallBackStatus = (int)MomoPayCallBackStatus.Pending,
                                                    MerchantRefId = merchant.MerchantRefId,
                                                    RequestStr = ExternalRequest,
                                                    TerminalNodeId = transaction.TerminalNodeId ?? default(long?),
                                                    MobileNumber = momoPayAccount.MomoPayMobileNumber,
                                                    TransactionId = transaction.ID,
                                                    HostRefId = host.HostRefId,
                                                    TransactionAmount = Convert.ToInt64(transaction.Amount ?? 0),
                                                };
                                                // The callback record is saved to the database
                                                // before the in-memory entry is added. A fresh GUID
                                                // key means TryAdd does not collide with any
                                                // existing entry.
                                                MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(momoPayCallBackRequest);
                                                //Save request guId and timeout in the dic
                                                MoMoPayCallBackManager.PendingRequests.TryAdd(requestGuidId, new PendingRequest()
                                                {
                                                    RunTime = DateTime.Now.AddMinutes(5),
                                                    CallBackType = (int)MomoPayCallBackType.TransferCallBack,
                                                    MobileNumber = momoPayAccount.MomoPayMobileNumber,
                                                    HostId = host.HostID,
                                                    TransactionId = transaction.ID,
                                                    MerchantRefId = merchant.MerchantRefId,
                                                    TerminalNodeId = transaction.TerminalNodeId ?? default(long?),
                                                    TransactionAmount = Convert.ToInt64(transaction.Amount ?? 0),
                                                });
                                            }
                                        }
                                    }
                                }
                                #region SaveLogs
                                // Runs for every item whose transaction passed the checks above,
                                // whether or not a transfer was sent or accepted.
                                SaveCommunicationLogsAndExceptionLogs(FillCommunicationLogObj(item), out currCommunicationLog);
                                #endregion
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reloads the transaction to find its merchant and that merchant's default terminal, which
        /// identify the log row. A null MerchantRefId is looked up as merchant 0. The request time
        /// is the local time in the default string format.
        /// </summary>
        private static CommunicationLog FillCommunicationLogObj(MomoPayAutoSettelmentTransactions request)
        {
            var transaction = TransactionDBHelper.GetTransaction(request.TransactionId);
            var innerMerchant = MerchantDBHelper.GetMerchant(long.Parse((transaction.MerchantRefId ?? 0).ToString()));
            var innerTerminal = TerminalDBHelper.GetOneDefaultTerminalByMerchantRefId(innerMerchant.MerchantRefId);
            CommunicationLog communicationLogObj = new CommunicationLog
            {
                RequestDateTime = DateTime.Now.ToString(),
                MerchantRefId = (int?)innerMerchant?.MerchantRefId,
                TerminalNodeId = (int?)innerTerminal?.NodeId,
                TransactionLogId = request.TransactionId,
            };
            return communicationLogObj;
        }

        /// <summary>
        /// Writes nothing unless InternalRequest is non-blank and obj is non-null. Each of the four
        /// message bodies is RC5-encrypted only when it is non-blank, and otherwise passed as null.
        /// Each timestamp is sent only when its message is present. The service name is sent
        /// encrypted. The new log id is returned before exception logging starts.
        /// </summary>
        private static void SaveCommunicationLogsAndExceptionLogs(CommunicationLog obj, out long communicationLogId)
        {
            communicationLogId = 0;
            long curCommunicationLogId = 0;
            if (!string.IsNullOrWhiteSpace(InternalRequest))
            {
                if (obj != null)
                {
                    #region SaveLog
                    string encInternalRequest = !string.IsNullOrWhiteSpace(InternalRequest) ? RC5DataEncryption.EncryptData(InternalRequest) : null;
                    string encExternalRequest = !string.IsNullOrWhiteSpace(ExternalRequest) ? RC5DataEncryption.EncryptData(ExternalRequest) : null;
                    string encInternalResponse = !string.IsNullOrWhiteSpace(InternalResponse) ? RC5DataEncryption.EncryptData(InternalResponse) : null;
                    string encExternalResponse = !string.IsNullOrWhiteSpace(ExternalResponse) ? RC5DataEncryption.EncryptData(ExternalResponse) : null;
                    curCommunicationLogId = LogManager.LogCommunicationMessage(encInternalRequest, encInternalResponse, encExternalRequest, encExternalResponse,
                        obj.TransactionLogId ?? 0, obj.TerminalNodeId, obj.MerchantRefId, MessageTypeId, MessageFormatId,
                        obj.BatchId ?? 0, obj.RequestDateTime,
                        0, RC5DataEncryption.EncryptData(typeof(MomoPayAutoSettelmentTxnBgJob).Name),
                        !string.IsNullOrWhiteSpace(InternalRequest) ? InternalRequestLogDateTime : null,
                        !string.IsNullOrWhiteSpace(InternalResponse) ? InternalResponseLogDateTime : null,
                        !string.IsNullOrWhiteSpace(ExternalRequest) ? ExternalRequestLogDateTime : null,
                        !string.IsNullOrWhiteSpace(ExternalResponse) ? ExternalResponseLogDateTime : null);
                    communicationLogId = curCommunicationLogId;
                    #endregion

                    #region SaveException

                    // Exception logging runs on a thread-pool task that is not awaited, so the
                    // loop continues while it runs. The log id and the message ids are passed as
                    // their values at this moment. clientIpAddress is read inside the task.
                    var task = System.Threading.Tasks.Task.Run(() =>
                    {
                        LogException(typeof(MomoPayAutoSettelmentTxnBgJob).Name, ListExceptionDetails, obj, curCommunicationLogId,
                            clientIpAddress, MessageTypeId, MessageFormatId);
                    });

                    #endregion
                }
            }
        }

        /// <summary>
        /// Logs each collected exception against the given communication log id, including the
        /// message text when there is one. It then writes a second communication log row with no
        /// message bodies for the same transaction, even when there are no exceptions. Any failure
        /// is caught and logged with id 0 and no IP address.
        /// </summary>
        private static void LogException(string serviceName, List<ExceptionDetails> listExceptionDetails, CommunicationLog obj, long curCommunicationLogId, string clientIpAddress, int MessageTypeId, int MessageFormatId)
        {
            try
            {
                #region Log Exceptions
                if (listExceptionDetails.Any())
                {
                    foreach (ExceptionDetails exceptionObj in listExceptionDetails)
                    {
                        if (!string.IsNullOrWhiteSpace(exceptionObj.Message))
                        {
                            LogManager.LogException(exceptionObj.Message, exceptionObj.Exception, curCommunicationLogId, clientIpAddress);
                        }
                        else
                        {
                            LogManager.LogException(exceptionObj.Exception, curCommunicationLogId, clientIpAddress);
                        }
                    }
                }
                LogManager.LogCommunicationMessage(null, null, null, null, obj.TransactionLogId ?? 0, obj.TerminalNodeId, obj.MerchantRefId,
                        MessageTypeId, MessageFormatId,
                         obj.BatchId ?? 0, DateTime.Now.ToString(),
                        0, RC5DataEncryption.EncryptData(serviceName));
                #endregion
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, 0, null);
            }
        }
    }
}
