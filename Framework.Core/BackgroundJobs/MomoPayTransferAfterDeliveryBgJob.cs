/*
 * Finds delivered MoMo Pay settlements that have come due, queues each one as a Hangfire job, and
 * in that job sends a single transfer to the MoMo Pay host for the net amount left after refunds.
 * SettleTransaction filters the pending status rows and enqueues Transfer for each due row.
 * Transfer marks the row Requested, builds and sends a TransferReq, and on an Accepted reply
 * records a callback request both in the database and in MoMoPayCallBackManager.PendingRequests,
 * so the final outcome is settled later. Request texts, their timestamps, message ids and
 * collected exceptions live in thread-static fields that the logging methods read, encrypt and
 * store.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.IntegrationMessages.MOMOPay;
using Framework.Manager;
using Hangfire;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using SOLRANEX.EntityDBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Security;
using SOLRANEX.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Web;
using Terminal = Common.DbPropertyLayer.Terminal;
using Merchant = Common.DbPropertyLayer.Merchant;

namespace Framework.Core.BackgroundJobs
{
    public class MomoPayTransferAfterDeliveryBgJob
    {
        /// <summary>
        /// ThreadStatic gives each thread its own copy, so Transfer jobs on different worker
        /// threads don't overwrite each other's logged texts. A thread reused for a later job still
        /// holds the earlier job's values until they are assigned again.
        /// </summary>
        [ThreadStatic] private static string _InternalRequest;
        [ThreadStatic] private static string _InternalResponse;
        [ThreadStatic] private static string _ExternalRequest;
        [ThreadStatic] private static string _ExternalResponse;
        [ThreadStatic] private static string _InternalRequestLogDateTime;
        [ThreadStatic] private static string _InternalResponseLogDateTime;
        [ThreadStatic] private static string _ExternalRequestLogDateTime;
        [ThreadStatic] private static string _ExternalResponseLogDateTime;
        [ThreadStatic] private static int _MessageTypeId;
        [ThreadStatic] private static int _MessageFormatId;
        /// <summary>
        /// Exceptions gathered on this thread wait here until the next successful call to
        /// SaveCommunicationLogsAndExceptionLogs takes and clears them.
        /// </summary>
        [ThreadStatic] private static List<ExceptionDetails> _ListExceptionDetails;


        protected static string InternalRequest
        {
            get
            {
                return _InternalRequest;
            }
            set
            {
                // Every assignment, null included, stamps the local time as month/day/year on a
                // 12-hour clock with milliseconds and an AM/PM marker. The stamp is only logged
                // when the text itself is non-empty.
                InternalRequestLogDateTime = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt");
                _InternalRequest = value;
            }
        }

        protected static string InternalResponse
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

        protected static string ExternalRequest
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

        protected static string ExternalResponse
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
        /// Created lazily on first use because a ThreadStatic field starts null on every thread.
        /// </summary>
        private static List<ExceptionDetails> ListExceptionDetails { get { return _ListExceptionDetails ?? (_ListExceptionDetails = new List<ExceptionDetails>()); } set { _ListExceptionDetails = value; } }

        private static string InternalRequestLogDateTime { get { return _InternalRequestLogDateTime; } set { _InternalRequestLogDateTime = value; } }
        private static string InternalResponseLogDateTime { get { return _InternalResponseLogDateTime; } set { _InternalResponseLogDateTime = value; } }
        private static string ExternalRequestLogDateTime { get { return _ExternalRequestLogDateTime; } set { _ExternalRequestLogDateTime = value; } }
        private static string ExternalResponseLogDateTime { get { return _ExternalResponseLogDateTime; } set { _ExternalResponseLogDateTime = value; } }
        private static string clientIpAddress
        {
            get
            {
                try
                {
                    // Returns null when there is no current HTTP request, and an empty string if
                    // reading the request throws.
                    return HttpContext.Current?.Request?.UserHostAddress;
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }

        private static int MessageTypeId { get { return _MessageTypeId; } set { _MessageTypeId = value; } }
        private static int MessageFormatId { get { return _MessageFormatId; } set { _MessageFormatId = value; } }
        /// <summary>
        /// This is a plain static rather than thread-static, so each save on any thread overwrites
        /// it with the newest communication log id.
        /// </summary>
        private static long currCommunicationLog = 0;
        /// <summary>
        /// Runs through the non-settled status rows and enqueues a Transfer job for each row whose
        /// settlement grace period has passed or whose earlier transfer attempt is over ten minutes
        /// old.
        /// </summary>
        public static void SettleTransaction()
        {
            // Rows with HoldReason 3 or 2 are skipped. The Where chain is lazy, so the rows are
            // filtered only as the foreach walks them.
            var list = MomoPayTransferAfterDeliveryStatusDbHelper.GetMomoPayTransferAfterDeliveryStatusInitialNonSettledRequests()
                .Where(x => x.HoldReason != 3)
                .Where(x => x.HoldReason != 2);

            // If the parameter is missing or not numeric, TryParse leaves days at 0, so the grace
            // period becomes zero days.
            int days = 0;
            foreach (var item in list)
            {
                // Pauses two seconds before every row, whether or not it is scheduled, so thirty
                // rows take at least a minute.
                Thread.Sleep((int)TimeSpan.FromSeconds(2).TotalMilliseconds);


                // Only rows with money left after refunds are processed. A row whose RefundAmount
                // equals or exceeds NetAmount is skipped.
                if (item.NetAmount > item.RefundAmount)
                {

                    bool isSchedualed = false;

                    int.TryParse(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.MomoPayTransferAfterDeliveryDays, item.BankId), out days);

                    if (item.SettelmentDateTime != null)
                    {
                        // Only the date parts are compared, and the test is strict. With days = 3,
                        // a settlement made on day D becomes due on day D+4, not D+3.
                        if (item.SettelmentDateTime.Value.AddDays(days).Date < DateTime.Now.Date)
                        {
                            isSchedualed = true;
                        }
                    }

                    // Either condition is enough on its own. A row with an earlier
                    // TransferDateTime is retried once more than ten minutes have passed since
                    // that time.
                    if (item.TransferDateTime != null)
                    {
                        if (DateTime.Now > item.TransferDateTime.Value.AddMinutes(10))
                        {
                            isSchedualed = true;
                        }
                    }


                    if (isSchedualed)
                    {
                        // Hangfire serializes the item into the job, so Transfer works on the row
                        // as it was read here. Transfer must stay public and static for Hangfire
                        // to call it.
                        BackgroundJob.Enqueue(() => Transfer(item));
                    }
                }

            }
        }

        /// <summary>
        /// Sends one transfer for a status row. If it fails before the host accepts, the row is
        /// saved as failed and the exception is rethrown to Hangfire. If it fails after acceptance,
        /// the error is only logged and the row stays Requested.
        /// </summary>
        public static void Transfer(MomoPayTransferAfterDeliveryStatus item)
        {
            item.Status = MomoPayTransferAfterDeliveryStatusEum.Requested;
            // The status is saved before any outside call, so the attempt is recorded even if the
            // send never returns.
            MomoPayTransferAfterDeliveryStatusDbHelper.SaveMomoPayTransfetAfterDeliveryStatus(item);
            // Separates failures that happen before the host accepted the transfer from failures
            // that happen after it.
            bool accepted = false;

            try
            {

                // Clears any texts an earlier job left on this thread, so they aren't logged with
                // this transfer.
                ExternalRequest = null;
                ExternalResponse = null;
                InternalRequest = JsonConvert.SerializeObject(item);

                MomoPaySettelmentAfterDelivery momoPayAfterDelivery = MomoPaySettelmentAfterDeliveryDbHelper.GetByTxnIdAndMerchantRefId(item.TransactionId, item.MerchantRefId);


                // The master transaction supplies the receipt number and URN for the payer message
                // and is carried into both callback records.
                long masterTransactionId = momoPayAfterDelivery.MasterTransactionId;


                var tran = TransactionDBHelper.GetTransaction(masterTransactionId);


                // MerchantRefId is converted through its string form, so a value outside the int
                // range throws here, before sending, and the row ends up failed.
                Merchant childMerchant = MerchantDBHelper.GetMerchant(int.Parse(item.MerchantRefId.ToString()), false);
                Terminal terminal = TerminalDBHelper.GetOneDefaultTerminalByMerchantRefId(item.MerchantRefId);
                MomoPayAccount momoPayAccount = MomoPayAccountDbHelper.GetMomoPayAccount(childMerchant.MomoPayAccountId.GetValueOrDefault());
                int CurrencyPower = CurrencyManagement.GetDecimalFraction(item.CurrencyId);
                // Sends the remaining minor units to the converter along with the currency's
                // fraction digits. For example, NetAmount 15000 minus RefundAmount 2500 passes
                // 12500.
                decimal Amount = AmountConverter.ConvertFromPiaster(item.NetAmount - item.RefundAmount, CurrencyPower);

                // A new GUID is made per attempt. It is sent to the host as RequestReferenceId and
                // keys both the stored callback request and the pending-request entry.
                Guid refId = Guid.NewGuid();


                MOMOPayConfigurations momoPayProperties = new MOMOPayConfigurations()
                {
                    TransactionType = MOMOPayConstants.MOMOPayTransactionType.TransferAfterDelivery,
                    RequestReferenceId = refId.ToString()
                };
                // currency is null when CurrencyId is not in the cached currency list.
                var momoRequest = new TransferReq()
                {
                    amount = AmountConverter.ToString(Amount),
                    currency = CacheManager.Instance.CurrencyList
                                    .FirstOrDefault(s => s.Id == item.CurrencyId)?.Describtion,
                    externalId = item.TransactionId.ToString(),
                    payee = new Payer()
                    {
                        partyId = momoPayAccount.MomoPayMobileNumber,
                        partyIdType = "MSISDN",
                    },
                    payeeNote = Amount.ToString(),
                    payerMessage = $"Transfer for transaction id {item.TransactionId} with total amount " +
                                  $"{AmountConverter.ConvertFromPiaster(item.NetAmount + momoPayAfterDelivery.CommissionAmount + item.RefundAmount, CurrencyPower)} and net amount " +
                                  $"{Amount.ToString()} original trx ID {tran?.ExternalReceiptNo}  URN {tran?.URN}"
                };

                // Serialized before sending, so the same text is logged and stored as the callback
                // request's RequestStr.
                ExternalRequest = JsonConvert.SerializeObject(momoRequest);

                // Picks the first host that uses the MOMOPay format and belongs to the merchant's
                // bank. The null-conditionals yield null when the factory or host list is absent.
                HostsCommunicator momoHost = MWServer.Instance.HostsFactory?.HostsList?.Where(s => s.MessageFormat == MessageFormat.MOMOPay)?.Where(s => s.BankId == childMerchant.BankId)?.FirstOrDefault();
                if (momoHost != null)
                {
                    MessageTypeId = (int)momoHost.MessageType;
                    MessageFormatId = (int)momoHost.MessageFormat;
                }
                // Merchant-level API credentials replace the host's only when both the user id and
                // the password are non-blank. The assignments change the host object itself, so it
                // keeps these values after this call.
                if (childMerchant.MomoPayAccountId != null)
                {
                    var merchMomoapi = MomoPayAccountDbHelper.GetMomoPayAccount(childMerchant.MomoPayAccountId.GetValueOrDefault());
                    if (!string.IsNullOrWhiteSpace(merchMomoapi?.APIUserId) && !string.IsNullOrWhiteSpace(merchMomoapi?.APIUserPassword))
                    {
                        momoHost.APIUserId = momoPayProperties.MomoPayApiUser = merchMomoapi.APIUserId;
                        momoHost.APIUserPassword = momoPayProperties.MomoPayApiPassword = merchMomoapi.APIUserPassword;
                    }
                }
                var result = momoHost.SendMessage(momoRequest, momoPayProperties);

                ExternalResponse = JsonConvert.SerializeObject(result);
                MOMOPayExternalRes responseFields = (MOMOPayExternalRes)result;
                // Only HTTP 202 Accepted counts as success. A null or different reply throws while
                // accepted is still false, so the row is marked failed.
                if (responseFields == null || responseFields.ResponseCode!=System.Net.HttpStatusCode.Accepted)
                    throw new SOLRANEXException(MwServerConstants.ErrorInReadingMessageFromServer);
                // From here on the host has taken the transfer, so later errors must not mark the
                // row failed.
                accepted = true;

                // Amounts are stored net of refunds. Delivery and logistic fees are reduced by
                // their refunded parts only when positive, otherwise 0. For example,
                // DeliveryAmount 800 with RefundDeliveryAmount 200 gives 600, and DeliveryAmount 0
                // gives 0.
                MomoPayCallBackRequest callBackRequest = new MomoPayCallBackRequest
                {
                    IdGuid = refId,
                    CallBackType = (int)MoMoPayCallBackType.TransferAfterDelivery,
                    CallBackStatus = (int)CallBackStatus.InProgress,
                    MerchantRefId = childMerchant.MerchantRefId,
                    RequestStr = ExternalRequest,
                    TerminalNodeId = terminal.NodeId,
                    MobileNumber = momoPayAccount.MomoPayMobileNumber,
                    TransactionId = item.TransactionId,
                    CallBackURL = item.CallBackRequestURL,
                    HostRefId = momoHost.HostRefId,
                    TransactionAmount = item.NetAmount - item.RefundAmount,
                    TransactionDeliveryAmount = momoPayAfterDelivery.DeliveryAmount > 0 ? momoPayAfterDelivery.DeliveryAmount - item.RefundDeliveryAmount : 0,
                    TransactionLogisticFees = momoPayAfterDelivery.LogisticFeesAmount > 0 ? momoPayAfterDelivery.LogisticFeesAmount - item.RefundedLogisticFees : 0,
                    MomoPayApiUser= momoHost.APIUserId,
                    MomoPayApiPassword= momoHost.APIUserPassword,
                    MasterTransactionId = masterTransactionId
                };
                MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(callBackRequest);

                // Adds the in-memory entry, due five minutes from now whether or not
                // ManualCheckStatus is set. TryAdd's false result on a duplicate key is ignored.
                MoMoPayCallBackManager.PendingRequests.TryAdd(refId, new PendingRequest
                {
                    RunTime = momoHost.ManualCheckStatus ? DateTime.Now.AddMinutes(5) : DateTime.Now.AddMinutes(5),
                    CallBackType = (int)MoMoPayCallBackType.TransferAfterDelivery,
                    CallBackStatus = (int)CallBackStatus.InProgress,
                    MobileNumber = momoPayAccount.MomoPayMobileNumber,
                    HostId = momoHost.HostID,
                    TransactionId = item.TransactionId,
                    MerchantRefId = childMerchant.MerchantRefId,
                    TerminalNodeId = terminal.NodeId,
                    TransactionAmount = item.NetAmount - item.RefundAmount,
                    TransactionDeliveryAmount = momoPayAfterDelivery.DeliveryAmount > 0 ? momoPayAfterDelivery.DeliveryAmount - item.RefundDeliveryAmount : 0,
                    TransactionLogisticFees = momoPayAfterDelivery.LogisticFeesAmount > 0 ? momoPayAfterDelivery.LogisticFeesAmount - item.RefundedLogisticFees : 0,
                    MomoPayApiUser= momoHost.APIUserId,
                    MomoPayApiPassword= momoHost.APIUserPassword,
                    MasterTransactionId=masterTransactionId
                });
                // This is the success-path log. It writes the new communication log id into the
                // shared static field.
                SaveCommunicationLogsAndExceptionLogs(FillCommunicationLogObj(item), out currCommunicationLog);


            }
            catch (Exception ex)
            {
                // The exception is queued on this thread's list and written out by the next save.
                ListExceptionDetails.Add(new ExceptionDetails(ex));
                // After acceptance the job returns without rethrowing, so Hangfire sees it as done
                // while the row stays Requested for the callback flow. A failure while logging is
                // itself only logged.
                if (accepted)
                {
                    try
                    {
                        SaveCommunicationLogsAndExceptionLogs(FillCommunicationLogObj(item), out currCommunicationLog);
                    }
                    catch (Exception logEx)
                    {
                        LogManager.LogException(logEx);
                    }
                    return;
                }
                // Before acceptance, the row is saved as failed, logged, and the original
                // exception is rethrown so Hangfire records the job as failed.
                item.Status = MomoPayTransferAfterDeliveryStatusEum.failed;

                MomoPayTransferAfterDeliveryStatusDbHelper.SaveMomoPayTransfetAfterDeliveryStatus(item);
                SaveCommunicationLogsAndExceptionLogs(FillCommunicationLogObj(item), out currCommunicationLog);
                throw;
            }
        }

        /// <summary>
        /// Builds the log header from the transaction whose id is the status row's TransactionId,
        /// not the master transaction. Its RequestDateTime uses the default DateTime format, unlike
        /// the property stamps.
        /// </summary>
        private static CommunicationLog FillCommunicationLogObj(MomoPayTransferAfterDeliveryStatus request)
        {
            Transaction tran = TransactionDBHelper.GetTransaction(request.TransactionId);
            CommunicationLog cs = new CommunicationLog();
            cs.RequestDateTime = DateTime.Now.ToString();
            cs.MerchantRefId = tran.MerchantRefId;
            cs.TerminalNodeId = tran.TerminalNodeId;
            cs.TransactionLogId = request.TransactionId;
            return cs;
        }

        /// <summary>
        /// Writes nothing and returns id 0 when InternalRequest is blank or obj is null; the queued
        /// exceptions then stay on the list. Otherwise it encrypts each non-empty text, passes
        /// timestamps only for texts that are present, and logs exceptions on a separate task.
        /// </summary>
        private static void SaveCommunicationLogsAndExceptionLogs(CommunicationLog obj, out long communicationLogId)
        {
            communicationLogId = 0;
            long curCommunicationLogId = 0;
            if (!string.IsNullOrWhiteSpace(InternalRequest) && obj != null)
            {
                string encryptedInternalRequest = !string.IsNullOrWhiteSpace(InternalRequest) ? RC5DataEncryption.EncryptData(InternalRequest) : null;
                string encryptedExternalRequest = !string.IsNullOrWhiteSpace(ExternalRequest) ? RC5DataEncryption.EncryptData(ExternalRequest) : null;
                string encryptedInternalResponse = !string.IsNullOrWhiteSpace(InternalResponse) ? RC5DataEncryption.EncryptData(InternalResponse) : null;
                string encryptedExternalResponse = !string.IsNullOrWhiteSpace(ExternalResponse) ? RC5DataEncryption.EncryptData(ExternalResponse) : null;

                curCommunicationLogId = LogManager.LogCommunicationMessage(encryptedInternalRequest, encryptedInternalResponse, encryptedExternalRequest, encryptedExternalResponse, obj.TransactionLogId ?? 0,
                    obj.TerminalNodeId, obj.MerchantRefId, MessageTypeId, MessageFormatId, obj.BatchId ?? 0, obj.RequestDateTime, 0, RC5DataEncryption.EncryptData(typeof(MomoPayTransferAfterDeliveryBgJob).Name),
                    !string.IsNullOrWhiteSpace(InternalRequest) ? InternalRequestLogDateTime : null,
                    !string.IsNullOrWhiteSpace(InternalResponse) ? InternalResponseLogDateTime : null,
                    !string.IsNullOrWhiteSpace(ExternalRequest) ? ExternalRequestLogDateTime : null,
                    !string.IsNullOrWhiteSpace(ExternalResponse) ? ExternalResponseLogDateTime : null);

                communicationLogId = curCommunicationLogId;
                // The list and ids are copied into locals because the task runs on a pool thread,
                // where these thread-static fields hold that thread's values. The list is then
                // replaced, so the same exceptions are not logged twice.
                List<ExceptionDetails> exceptionDetailsToLog = ListExceptionDetails;
                ListExceptionDetails = new List<ExceptionDetails>();
                int messageTypeId = MessageTypeId;
                int messageFormatId = MessageFormatId;
                System.Threading.Tasks.Task.Run(() => LogException(typeof(MomoPayTransferAfterDeliveryBgJob).Name,
                    exceptionDetailsToLog, obj, curCommunicationLogId, clientIpAddress, messageTypeId, messageFormatId));
            }
        }

        /// <summary>
        /// Logs each queued exception against the communication log id, using its message when one
        /// is present. It then writes a second communication entry with no texts. Any failure is
        /// logged and swallowed, since no caller awaits this task.
        /// </summary>
        private static void LogException(string serviceName, List<ExceptionDetails> listExceptionDetails, CommunicationLog obj,
        long curCommunicationLogId, string clientIpAddress, int MessageTypeId, int MessageFormatId)
        {
            try
            {
                if (listExceptionDetails.Any())
                {
                    foreach (ExceptionDetails exceptionDetails in listExceptionDetails)
                    {
                        if (!string.IsNullOrWhiteSpace(exceptionDetails.Message))
                        {
                            LogManager.LogException(exceptionDetails.Message, exceptionDetails.Exception, curCommunicationLogId,
                                clientIpAddress);
                        }
                        else
                        {
                            LogManager.LogException(exceptionDetails.Exception, curCommunicationLogId, clientIpAddress);
                        }
                    }
                }


                // This entry carries the transaction, terminal, merchant and message ids but null
                // texts and timestamps, and uses the current time as its request time.
                LogManager.LogCommunicationMessage(null, null, null, null, obj.TransactionLogId ?? 0, obj.TerminalNodeId, obj.MerchantRefId, MessageTypeId, MessageFormatId, obj.BatchId ?? 0, DateTime.Now.ToString(), 0, RC5DataEncryption.EncryptData(serviceName),
                    null, null, null, null);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
            }
        }
    }
}
