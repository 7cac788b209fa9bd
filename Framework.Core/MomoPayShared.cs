using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.BalanceManagement;
using Common.Message.Framework.core;
using Common.Message.IntegrationMessages;
using Common.Message.IntegrationMessages.MOMOPay;
using Common.Message.MoMoPayManagement;
using Common.Message.TransactionManagement;
using Framework.Manager;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.ISOEngine;
using SOLRANEX.Security;
using SOLRANEX.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Common.Constants.Resources;
using Common.Exceptions;

namespace Framework.Core
{
    /// <summary>
    /// Holds no instance state: every member is static, so the request/response strings and their
    /// timestamps are shared by all callers in the process.
    /// </summary>
    public static class MomoPayShared
    {
        /// <summary>
        /// Backing field for InternalRequest; the Transfer methods fill it with the JSON of the
        /// loaded settlement record.
        /// </summary>
        private static string _InternalRequest;
        /// <summary>
        /// Backing field for InternalResponse; nothing in this class assigns it, but the logging
        /// blocks still read and encrypt it.
        /// </summary>
        private static string _InternalResponse;
        /// <summary>
        /// Backing field for ExternalRequest, which holds the JSON of the outbound TransferReq.
        /// </summary>
        private static string _ExternalRequest;
        /// <summary>
        /// Backing field for ExternalResponse, which holds the JSON of whatever host.SendMessage
        /// returned.
        /// </summary>
        private static string _ExternalResponse;
        /// <summary>
        /// Passed as the log id to both LogCommunicationMessage and LogException, so the
        /// communication entry and any exception entry carry the same value.
        /// </summary>
        private static long currCommunicationLogId;

        /// <summary>
        /// Each assignment also records the local time in InternalRequestLogDateTime. The format is
        /// 12-hour with milliseconds and an AM/PM marker, for example 02:05:09.123 PM, not 24-hour
        /// time.
        /// </summary>
        public static string InternalRequest
        {
            get => _InternalRequest;
            set
            {
                // The timestamp is taken before the value is stored, so it marks the moment of
                // assignment even when the same string is assigned again.
                InternalRequestLogDateTime = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt");
                _InternalRequest = value;
            }
        }

        /// <summary>
        /// Works the same way as InternalRequest: assigning it stamps InternalResponseLogDateTime
        /// in the same 12-hour format.
        /// </summary>
        public static string InternalResponse
        {
            get => _InternalResponse;
            set
            {
                InternalResponseLogDateTime = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt");
                _InternalResponse = value;
            }
        }

        /// <summary>
        /// Assigned just before the wallet transfer is sent, so the stamped time is the send time
        /// of the serialized TransferReq.
        /// </summary>
        public static string ExternalRequest
        {
            get => _ExternalRequest;
            set
            {
                ExternalRequestLogDateTime = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt");
                _ExternalRequest = value;
            }
        }

        /// <summary>
        /// Assigned right after SendMessage returns, so the stamp taken here minus the
        /// ExternalRequest stamp gives the round-trip time.
        /// </summary>
        public static string ExternalResponse
        {
            get => _ExternalResponse;
            set
            {
                ExternalResponseLogDateTime = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt");
                _ExternalResponse = value;
            }
        }

        /// <summary>
        /// Set only by the InternalRequest setter; these four timestamp properties are private and
        /// are not passed to the logger in this class.
        /// </summary>
        private static string InternalRequestLogDateTime { get; set; }

        private static string InternalResponseLogDateTime { get; set; }

        private static string ExternalRequestLogDateTime { get; set; }

        private static string ExternalResponseLogDateTime { get; set; }
        /// <summary>
        /// Does something only when the merchant has at least one hold refund request still
        /// InProgress; otherwise it returns without any effect. Each such request is marked
        /// Completed and saved before settlement runs. The sum of their refund amounts plus
        /// debtAmount becomes MerchantDebt. For example, refunds of 300 and 200 with debtAmount 100
        /// give a debt of 600. The net amounts of the merchant's initial, not-yet-settled transfers
        /// become MerchantBalance, and all of it goes to SettleMerchantWithOVAService in one
        /// request.
        /// </summary>
        public static void CheckMerchantBalance(int merchantRefId, int terminalNodeId, long transactionId, long? bankId, long debtAmount = 0)
        {
            var refundRequest = MomoPayHoldRefundRequestDbHelper.GetByMerchantRefIdAndStatus(merchantRefId,
                RefundRequestStatus.InProgress);
            // An empty result skips everything, including the settlement call, so debtAmount alone
            // never triggers a settlement here.
            if (refundRequest.Any())
            {
                // Requests are marked Completed one by one before the settlement call. If the
                // settlement later throws, the requests saved so far stay Completed.
                foreach (var holdRefundRequest in refundRequest)
                {
                    holdRefundRequest.Status = RefundRequestStatus.Completed;
                    MomoPayHoldRefundRequestDbHelper.SaveMomoPayHoldRefundRequest(holdRefundRequest);
                }
                // Sums over the same collection that was just updated, so the debt covers exactly
                // the requests that were closed. debtAmount is added on top; its default is 0.
                var refundAmount = refundRequest.Sum(x => x.RefundTransactionAmount) + debtAmount;
                var merchantTransferNonSettleRequests =
                    MomoPayTransferAfterDeliveryStatusDbHelper.GetMerchantInitialNotSettleTransactions(merchantRefId);
                long merchantNetSetteledTxns = 0;
                // The null-conditional check treats both a null list and an empty list as no
                // balance, which leaves merchantNetSetteledTxns at 0.
                if (merchantTransferNonSettleRequests?.Any() == true)
                {
                    // Net amounts of all unsettled transfers are added together. For example,
                    // three transfers of 1000, 250 and 750 give a balance of 2000.
                    merchantNetSetteledTxns = merchantTransferNonSettleRequests.Sum(x => x.NetAmount);
                    foreach (var toSettle in merchantTransferNonSettleRequests)
                    {
                        // Clears the hold markers only on the in-memory objects; this method does
                        // not save them, it hands the modified list to the settlement request.
                        toSettle.HoldReason = null;
                        toSettle.HoldRequestRefId = null;
                    }
                }
                
                // BankId falls back to 0 when no bank id was supplied. The request carries both
                // the balance and the debt, and also the list of transfers whose hold fields were
                // just cleared.
                new SettleMerchantWithOVAService().ExecuteOperation(new SettleMerchantWithOVAReq
                {
                    MerchantRefId = merchantRefId,
                    TerminalNodeId = terminalNodeId,
                    MerchantBalance = merchantNetSetteledTxns,
                    MerchantDebt = refundAmount,
                    TransactionId  = transactionId,
                    MerchantTransferNonSettleRequests = merchantTransferNonSettleRequests,
                    BankId = bankId ?? 0
                });
            }
        }
        
        /// <summary>
        /// Validates and then always settles: it differs from CheckMerchantBalance by running even
        /// when no refund request is in progress. First it requires the EnableR2PFromOVA2Merchant
        /// setting for the bank to parse as true, and the unsettled net balance to be at least the
        /// refund sum plus debtAmount. For example, a balance of 1000 against refunds of 700 and a
        /// debt of 200 (900) passes, while a balance of 800 throws AmountNotValid. The check runs
        /// before any refund request is touched. The transfer list is passed on without clearing
        /// its hold fields.
        /// </summary>
        public static void CheckIfBalanceIncrease(int merchantRefId, int terminalNodeId, long transactionId,long? bankId, long debtAmount = 0)
        {
            var merchantTransferNonSettleRequests =
                MomoPayTransferAfterDeliveryStatusDbHelper.GetMerchantInitialNotSettleTransactions(merchantRefId);
            long merchantNetSetteledTxns = 0;
            // A null or empty list leaves the balance at 0, so any positive debt will fail the
            // check below.
            if (merchantTransferNonSettleRequests?.Any() == true)
                merchantNetSetteledTxns = merchantTransferNonSettleRequests.Sum(x => x.NetAmount);
            var refundRequest = MomoPayHoldRefundRequestDbHelper.GetByMerchantRefIdAndStatus(merchantRefId,
                RefundRequestStatus.InProgress);
            // Sum over an empty refund list is 0, so the debt is then just debtAmount; with both
            // at zero, a zero balance still passes the comparison.
            var refundAmount = refundRequest.Sum(x => x.RefundTransactionAmount) + debtAmount;
            // The conditions short-circuit left to right. A missing or non-boolean setting fails
            // TryParse and throws. A balance lower than the debt throws. A setting that parses as
            // false also throws. All three raise the same AmountNotValid error.
            if (!bool.TryParse(SysConfigurationManager.GetConfParameterValue(
                    ConfParameterConstants.EnableR2PFromOVA2Merchant,
                    bankId),
                    out bool isEnable) ||
                merchantNetSetteledTxns < refundAmount || !isEnable)
                throw new SOLRANEXBusinessException(Common.Constants.MwServerConstants.AmountNotValid);

            // Reached only after validation has passed, so a rejected call leaves every refund
            // request InProgress.
            foreach (var holdRefundRequest in refundRequest)
            {
                holdRefundRequest.Status = RefundRequestStatus.Completed;
                MomoPayHoldRefundRequestDbHelper.SaveMomoPayHoldRefundRequest(holdRefundRequest);
            }

            // The same request shape as in CheckMerchantBalance; it is sent here even when the
            // debt is zero.
            new SettleMerchantWithOVAService().ExecuteOperation(new SettleMerchantWithOVAReq
            {
                MerchantRefId = merchantRefId,
                TerminalNodeId = terminalNodeId,
                MerchantBalance = merchantNetSetteledTxns,
                MerchantDebt = refundAmount,
                TransactionId = transactionId,
                MerchantTransferNonSettleRequests = merchantTransferNonSettleRequests,
                BankId = bankId ?? 0
            });
        }

        /// <summary>
        /// Pays a sub-merchant's logistic fee from the settlement record named by
        /// LogisticFeesOriginalId, using the caller's logisticAmount rather than the record's own
        /// amount. A zero amount closes the record locally and may close the master transaction. A
        /// non-zero amount sends a wallet transfer that must be answered with HTTP 202, then saves
        /// a callback row and queues a pending request. Many missing-data cases skip the transfer
        /// without an error, and the communication log is written in every outcome, with the
        /// exception also logged and rethrown on failure.
        /// </summary>
        public static void TransferLogisticFees(MomoPaySettelmentAfterDelivery childMerchantReq, int hostID,
            long logisticAmount)
        {
            // Placeholder that is replaced by the loaded record as soon as an original id is
            // present.
            MomoPaySettelmentAfterDelivery momoPaySettelment = new MomoPaySettelmentAfterDelivery();
            momoPaySettelment.ServiceName = "TransferLogisticFees";
            try
            {
                // With no LogisticFeesOriginalId the whole settlement block is skipped and only
                // the logging below runs.
                if ((long?)childMerchantReq.LogisticFeesOriginalId != null)
                {
                    momoPaySettelment = MomoPaySettelmentAfterDeliveryDbHelper.GetById((long)childMerchantReq.LogisticFeesOriginalId);
                    // The loaded record is serialized before any change, so the log shows its
                    // state as it was read.
                    InternalRequest = Newtonsoft.Json.JsonConvert.SerializeObject(momoPaySettelment);
                    // A zero fee means nothing needs to move to the wallet. The record is marked
                    // settled at once, without the already-settled and refunded checks that guard
                    // the transfer path.
                    if (logisticAmount == 0)
                    {
                        momoPaySettelment.IsSettled = true;
                        MomoPaySettelmentAfterDeliveryDbHelper.SaveMomoPaySettelmentAfterDelivery(momoPaySettelment);
                        
                        // True when no non-refund sub-merchant record of the master is still
                        // unsettled. Refund records are ignored, and an empty list also counts as
                        // all settled. For example, records of [settled, refunded and unsettled]
                        // give true, while [settled, unsettled] gives false.
                        var allSettled = !MomoPaySettelmentAfterDeliveryDbHelper.GetAllMasterTransactionSubMerchantsData(
                            momoPaySettelment.MasterTransactionId)
                            .Where(x => !x.IsRefund).Any(x => x.IsSettled == false);
                        // Ledger row for the master transaction, read to avoid writing the closing
                        // entry twice.
                        var masterTransaction =
                            AMSTransactionsDBHelper.GetAMSTransactionByTxnId(momoPaySettelment.MasterTransactionId);
                        // The master is closed only on the call that settles its last open child,
                        // and only if it is not already settled.
                        if (allSettled && !masterTransaction.IsSettled)
                        {
                            masterTransaction.IsSettled = true;
                            AMSTransactionsDBHelper.SaveAMSTransaction(masterTransaction);

                            // Offsetting withdrawal row that negates the master's gross and net
                            // amounts. For example, Amount 5000 and NetAmount 4850 produce -5000
                            // and -4850. Fees are zero and the row is saved already settled.
                            AMSTransactionsDBHelper.SaveAMSTransaction(new AMSTransactions
                            {
                                TxnId = masterTransaction.TxnId,
                                TransactionTypeId =
                                    (int)Common.Constants.TransactionType.MoMoPayTransferToOVAMaster,
                                Amount = (decimal)-1 * masterTransaction.Amount,
                                CRDRType = 0.0M,
                                MDRCalcValue = 0.0M,
                                ConvFees = 0.0M,
                                Tips = 0.0M,
                                AcqFees = 0.0M,
                                NetAmount = (masterTransaction.NetAmount * -1),
                                CreateDateTime = DateTime.Now,
                                UpdateDateTime = DateTime.Now,
                                ConsumerAmount = 0.0M,
                                MerchantRefID = masterTransaction.MerchantRefID,
                                IsSettled = true,
                                IsWithdrawal = true,
                                IsSuspect = false
                            });
                        }
                    }

                    else
                    {
                        // These two guards apply only to the transfer path, so a record that is
                        // already settled or refunded raises a business error instead of being
                        // paid twice.
                        if (momoPaySettelment.IsSettled)
                            throw new SOLRANEXBusinessException(Common.Constants.MwServerConstants.TransactionAlreadySetteled);
                        if (momoPaySettelment.IsRefund)
                            throw new SOLRANEXBusinessException(Common.Constants.MwServerConstants.TransactionAlreadyRefunded);
                        // The null-conditional chain gives null when the server, the hosts factory
                        // or its list is missing, or when no host has this id; the transfer is
                        // then skipped silently.
                        HostsCommunicator host = MWServer.Instance?.HostsFactory?.HostsList
                            ?.FirstOrDefault(x => x.HostID == hostID);
                        if (host != null)
                        {
                            // Each nested check below fails quietly: a missing merchant, a
                            // non-MoMoPay merchant, no linked account, a disabled logistic-fee
                            // flag or no child transaction id all fall through to logging, with no
                            // transfer and no exception.
                            var childMerchant = MerchantDBHelper.GetMerchant(momoPaySettelment.MerchantRefId);
                            if (childMerchant != null && childMerchant.IsMoMoPay)
                            {
                                if (childMerchant.MomoPayAccountId != null)
                                {
                                    var childMerchantMomoPayAccount =
                                        MomoPayAccountDbHelper.GetMomoPayAccount((long)childMerchant.MomoPayAccountId);
                                    // The sub-merchant's MoMoPay account must have logistic fees
                                    // enabled before a fee can be sent to it.
                                    if (childMerchantMomoPayAccount.IsLogisticFees)
                                    {
                                        if (momoPaySettelment.TransactionId != null)
                                        {
                                            // The child transaction supplies the externalId and
                                            // the terminal node; the master transaction supplies
                                            // the currency, the receipt number and the URN.
                                            var transaction =
                                                TransactionDBHelper.GetTransaction((long)momoPaySettelment.TransactionId);
                                            var masterTransaction =
                                                TransactionDBHelper.GetTransaction(momoPaySettelment.MasterTransactionId);
                                            // Number of decimal places for the master's currency,
                                            // used to convert the stored integer amount into the
                                            // transfer amount.
                                            var decimalplaces = CurrencyManagement.GetDecimalFraction(masterTransaction.CurrencyId);
                                            var amount = AmountConverter.ConvertFromPiaster((decimal?)logisticAmount, decimalplaces);
                                            // A single Guid links the outbound request
                                            // (RequestReferenceId), the saved callback row
                                            // (IdGuid) and the key of the pending-request entry.
                                            var requestRefrenceId = Guid.NewGuid();
                                            var momoPayConfigrations = new MOMOPayConfigurations()
                                            {
                                                TransactionType = MOMOPayConstants.MOMOPayTransactionType.Transfer,
                                                RequestReferenceId = requestRefrenceId.ToString(),
                                            };
                                            // currency is the cached description of the master's
                                            // currency, or null when the cache has no match. The
                                            // payee is addressed by mobile number with the MSISDN
                                            // identifier type.
                                            TransferReq transferRequest = new TransferReq()
                                            {
                                                amount = AmountConverter.ToString(amount),
                                                currency = CacheManager.Instance.CurrencyList
                                                    .FirstOrDefault(s => s.Id == masterTransaction.CurrencyId)
                                                    ?.Describtion,
                                                externalId = transaction.ID.ToString(),
                                                payee = new Payer()
                                                {
                                                    partyId = childMerchantMomoPayAccount.MomoPayMobileNumber,
                                                    partyIdType = "MSISDN",
                                                },
                                                payeeNote = amount.ToString(),
                                                payerMessage =
                                                    string.Format(
                                                        "Transfer for transaction id {0} with total amount {1} and net amount {2}  original trx ID {3}  URN {4}",
                                                        transaction.ID,
                                                        AmountConverter.ConvertFromPiaster(
                                                            (decimal?)logisticAmount, decimalplaces), amount.ToString(),
                                                        masterTransaction.ExternalReceiptNo, masterTransaction.URN),
                                            };
                                            // Overwrites the payeeNote set just above, so the note
                                            // always equals the payer message. In this method the
                                            // message's total amount and net amount are both the
                                            // converted logisticAmount.
                                            transferRequest.payeeNote = transferRequest.payerMessage;
                                            // Stored before the send so the log holds the request
                                            // even if SendMessage throws.
                                            ExternalRequest = JsonConvert.SerializeObject(transferRequest);
                                            var response =
                                                host.SendMessage(transferRequest, momoPayConfigrations);
                                            ExternalResponse = JsonConvert.SerializeObject(response);
                                            // A direct cast: a null response passes through to the
                                            // check below, while a response of another type throws
                                            // InvalidCastException and is caught further down.
                                            var momoPayExternalRes = (MOMOPayExternalRes)response;
                                            // Only 202 Accepted counts as accepted. Any other
                                            // status, or no response, raises ErrorResponseCode, so
                                            // no callback row or pending request is created.
                                            if (momoPayExternalRes == null ||
                                                momoPayExternalRes.ResponseCode != HttpStatusCode.Accepted)
                                                throw new SOLRANEXBusinessException(Common.Constants.MwServerConstants
                                                    .ErrorResponseCode);

                                            // The callback row starts in the Initial event state
                                            // and records the fee as TransactionAmount, along with
                                            // the host, terminal and master transaction.
                                            var momoPayCallBackRequest = new MomoPayCallBackRequest()
                                            {
                                                IdGuid = requestRefrenceId,
                                                CallBackType = (int)MOMOPayConstants.WalletCallBackType.TransferLogisticFees,
                                                CallBackStatus = (int)MOMOPayConstants.CallBackEvents.Initial,
                                                MerchantRefId = momoPaySettelment.MerchantRefId,
                                                TerminalNodeId = transaction.TerminalNodeId,
                                                MobileNumber = childMerchantMomoPayAccount.MomoPayMobileNumber,
                                                TransactionId = momoPaySettelment.TransactionId,
                                                HostRefId = host.HostRefId,
                                                TransactionAmount = logisticAmount,
                                                MasterTransactionId = masterTransaction.ID
                                            };

                                            // The database row is saved before the in-memory entry
                                            // is added, so the pending request always has a stored
                                            // row behind it.
                                            MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(
                                                momoPayCallBackRequest);
                                            // The key is a freshly generated Guid, so TryAdd adds
                                            // a new entry. RunTime is five minutes after now.
                                            MoMoPayCallBackManager.PendingRequests.TryAdd(requestRefrenceId,
                                                new PendingRequest
                                                {
                                                    RunTime = DateTime.Now.AddMinutes(5),
                                                    CallBackType =
                                                        (int)MOMOPayConstants.WalletCallBackType
                                                            .TransferLogisticFees,
                                                    MobileNumber = childMerchantMomoPayAccount.MomoPayMobileNumber,
                                                    HostId = host.HostID,
                                                    TransactionId = transaction.ID,
                                                    MerchantRefId = (int)momoPaySettelment.MerchantRefId,
                                                    TransactionAmount = logisticAmount,
                                                    MasterTransactionId = masterTransaction.ID
                                                });
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Each of the four strings is encrypted only when it has visible text; a null,
                // empty or whitespace value is logged as null.
                var encInternalRequest = !string.IsNullOrWhiteSpace(InternalRequest)
                    ? RC5DataEncryption.EncryptData(InternalRequest)
                    : null;
                var encInternalResponse = !string.IsNullOrWhiteSpace(InternalResponse)
                    ? RC5DataEncryption.EncryptData(InternalResponse)
                    : null;
                var encExternalRequest = !string.IsNullOrWhiteSpace(ExternalRequest)
                    ? RC5DataEncryption.EncryptData(ExternalRequest)
                    : null;
                var encExternalResponse = !string.IsNullOrWhiteSpace(ExternalResponse)
                    ? RC5DataEncryption.EncryptData(ExternalResponse)
                    : null;
                // logId is always 0 here; the entry is linked through currCommunicationLogId and
                // labelled with the service name.
                long logId = 0;
                // int.Parse on the ToString text needs a whole number within int range, otherwise
                // it throws; the terminal node id below follows the same rule.
                var merchantIdInt = int.Parse(childMerchantReq.MerchantRefId.ToString());
                LogManager.LogCommunicationMessage(encInternalRequest, encInternalResponse, encExternalRequest,
                    encExternalResponse, logId, int.Parse(childMerchantReq.TerminalNodeId.ToString()), merchantIdInt,
                    null, null, 0, null, currCommunicationLogId, "TransferLogisticFees");
            }
            catch (Exception ex)
            {
                // Failure path: it writes the same communication entry as the success path, then
                // logs the exception, then rethrows so the caller still sees the failure.
                var encInternalRequest = !string.IsNullOrWhiteSpace(InternalRequest)
                    ? RC5DataEncryption.EncryptData(InternalRequest)
                    : null;
                var encInternalResponse = !string.IsNullOrWhiteSpace(InternalResponse)
                    ? RC5DataEncryption.EncryptData(InternalResponse)
                    : null;
                var encExternalRequest = !string.IsNullOrWhiteSpace(ExternalRequest)
                    ? RC5DataEncryption.EncryptData(ExternalRequest)
                    : null;
                var encExternalResponse = !string.IsNullOrWhiteSpace(ExternalResponse)
                    ? RC5DataEncryption.EncryptData(ExternalResponse)
                    : null;
                long logId = 0;
                var merchantIdInt = int.Parse(childMerchantReq.MerchantRefId.ToString());
                LogManager.LogCommunicationMessage(encInternalRequest, encInternalResponse, encExternalRequest,
                    encExternalResponse, logId, int.Parse(childMerchantReq.TerminalNodeId.ToString()), merchantIdInt,
                    null, null, 0, null, currCommunicationLogId, "TransferLogisticFees");
                // Logged after the communication entry and under the same log id, so the two can
                // be matched.
                LogManager.LogException(ex, currCommunicationLogId);
                throw ex;
            }
        }

        /// <summary>
        /// Pays a sub-merchant's delivery amount from the settlement record named by
        /// DeliveryOriginalId. Unlike the logistic-fee path, both the zero check and the transfer
        /// amount use the record's own Amount, and the transactionamount parameter is only stored
        /// on the callback row and the pending request. It follows the same host, merchant,
        /// account-flag and HTTP 202 rules as TransferLogisticFees. The success-path log is written
        /// only when an original id is present.
        /// </summary>
        public static void TransferDeliveryAmount(MomoPaySettelmentAfterDelivery childMerchantReq, int hostId,
            long transactionamount)
        {
            MomoPaySettelmentAfterDelivery momoPaySettelment = new MomoPaySettelmentAfterDelivery();
            momoPaySettelment.ServiceName = "TransferDeliveryAmount";
            try
            {
                // With no DeliveryOriginalId, nothing runs in the try block, not even the logging.
                if ((long?)childMerchantReq.DeliveryOriginalId != null)
                {
                    momoPaySettelment =
                        MomoPaySettelmentAfterDeliveryDbHelper.GetById((long)childMerchantReq.DeliveryOriginalId);
                    InternalRequest = Newtonsoft.Json.JsonConvert.SerializeObject(momoPaySettelment);
                    // The zero test is made on the loaded record's Amount, not on a
                    // caller-supplied value.
                    if (momoPaySettelment?.Amount == 0)
                    {
                        momoPaySettelment.IsSettled = true;
                        MomoPaySettelmentAfterDeliveryDbHelper.SaveMomoPaySettelmentAfterDelivery(momoPaySettelment);
                        
                        // Same all-settled rule as for logistic fees: ignore refund records, and
                        // require no unsettled record left and an unsettled master ledger row. The
                        // master ledger row is read once here and again below for the update.
                        if (!MomoPaySettelmentAfterDeliveryDbHelper.GetAllMasterTransactionSubMerchantsData(
                                momoPaySettelment.MasterTransactionId)
                                .Where(x => !x.IsRefund).Any(x => x.IsSettled == false) &&
                            !AMSTransactionsDBHelper.GetAMSTransactionByTxnId(momoPaySettelment.MasterTransactionId).IsSettled)
                        {
                            var masterTransaction =
                                AMSTransactionsDBHelper.GetAMSTransactionByTxnId(momoPaySettelment.MasterTransactionId);
                            masterTransaction.IsSettled = true;
                            // This path also stamps UpdateDateTime on the master row before saving
                            // it.
                            masterTransaction.UpdateDateTime = DateTime.Now;
                            AMSTransactionsDBHelper.SaveAMSTransaction(masterTransaction);

                            // TxnId comes from the settlement record's MasterTransactionId, which
                            // is the same key used to load the master row.
                            AMSTransactionsDBHelper.SaveAMSTransaction(new AMSTransactions
                            {
                                TxnId = momoPaySettelment.MasterTransactionId,
                                TransactionTypeId = (int)Common.Constants.TransactionType.MoMoPayTransferToOVAMaster,
                                Amount = (decimal)-1 * masterTransaction.Amount,
                                CRDRType = 0.0M,
                                MDRCalcValue = 0.0M,
                                ConvFees = 0.0M,
                                Tips = 0.0M,
                                AcqFees = 0.0M,
                                NetAmount = (masterTransaction.NetAmount * -1),
                                CreateDateTime = DateTime.Now,
                                UpdateDateTime = DateTime.Now,
                                ConsumerAmount = 0.0M,
                                MerchantRefID = masterTransaction.MerchantRefID,
                                IsSettled = true,
                                IsWithdrawal = true,
                                IsSuspect = false
                            });
                        }
                    }
                    else
                    {
                        // Guards against paying a delivery that has already been settled or
                        // refunded.
                        if (momoPaySettelment.IsSettled)
                            throw new SOLRANEXBusinessException(Common.Constants.MwServerConstants
                                .TransactionAlreadySetteled);
                        if (momoPaySettelment.IsRefund)
                            throw new SOLRANEXBusinessException(Common.Constants.MwServerConstants
                                .TransactionAlreadyRefunded);
                        // A missing host skips the transfer quietly, as in the logistic-fee path.
                        HostsCommunicator host =
                            MWServer.Instance?.HostsFactory?.HostsList?.FirstOrDefault(x => x.HostID == hostId);
                        if (host != null)
                        {
                            var childMerchant = MerchantDBHelper.GetMerchant(momoPaySettelment.MerchantRefId);
                            if (childMerchant != null && childMerchant.IsMoMoPay)
                            {
                                if (childMerchant.MomoPayAccountId != null)
                                {
                                    var childMerchantMomoPayAccount =
                                        MomoPayAccountDbHelper.GetMomoPayAccount(
                                            (long)childMerchant.MomoPayAccountId);
                                    // The account must have the delivery flag set; otherwise the
                                    // call ends at logging with no transfer.
                                    if (childMerchantMomoPayAccount.IsDelivery)
                                    {
                                        if (momoPaySettelment.TransactionId != null)
                                        {
                                            var transaction =
                                                TransactionDBHelper.GetTransaction(
                                                    (long)momoPaySettelment.TransactionId);
                                            var masterTransaction =
                                                TransactionDBHelper.GetTransaction(
                                                    momoPaySettelment.MasterTransactionId);
                                            var decimalplaces =
                                                CurrencyManagement.GetDecimalFraction(masterTransaction.CurrencyId);
                                            // The transfer amount is the record's Amount converted
                                            // with the master currency's decimal places.
                                            var amount = AmountConverter.ConvertFromPiaster((decimal?)momoPaySettelment.Amount, decimalplaces);
                                            var requestRefrenceId = Guid.NewGuid();
                                            var momoPayConfigrations = new MOMOPayConfigurations()
                                            {
                                                TransactionType = MOMOPayConstants.MOMOPayTransactionType.Transfer,
                                                RequestReferenceId = requestRefrenceId.ToString(),
                                            };
                                            TransferReq transferRequest = new TransferReq()
                                            {
                                                amount = AmountConverter.ToString(amount),
                                                currency = CacheManager.Instance.CurrencyList
                                                    .FirstOrDefault(s => s.Id == masterTransaction.CurrencyId)
                                                    ?.Describtion,
                                                externalId = transaction.ID.ToString(),
                                                payee = new Payer()
                                                {
                                                    partyId = childMerchantMomoPayAccount.MomoPayMobileNumber,
                                                    partyIdType = "MSISDN",
                                                },
                                                payeeNote = amount.ToString(),
                                                payerMessage =
                                                    string.Format(
                                                        "Transfer for transaction id {0} with total amount {1} and net amount {2}  original trx ID {3}  URN {4}",
                                                        transaction.ID, amount, amount.ToString(),
                                                        masterTransaction.ExternalReceiptNo, masterTransaction.URN),
                                            };
                                            // The payer message replaces the short payeeNote, so
                                            // both fields carry the full description.
                                            transferRequest.payeeNote = transferRequest.payerMessage;
                                            ExternalRequest = JsonConvert.SerializeObject(transferRequest);
                                            var response =
                                                host.SendMessage(transferRequest, momoPayConfigrations);
                                            ExternalResponse = JsonConvert.SerializeObject(response);
                                            var momoPayExternalRes = (MOMOPayExternalRes)response;
                                            // A null response or any status other than 202
                                            // Accepted throws, so no callback row or pending
                                            // request is saved for a rejected transfer.
                                            if (momoPayExternalRes == null ||
                                                momoPayExternalRes.ResponseCode != HttpStatusCode.Accepted)
                                            {
                                                throw new SOLRANEXBusinessException(Common.Constants.MwServerConstants
                                                    .ErrorResponseCode);
                                            }
                                            // Stores both the delivery amount that was sent
                                            // (TransactionDeliveryAmount) and the caller's
                                            // transactionamount, tagged with the
                                            // TransferDeliveryAmount callback type.
                                            var momoPayCallBackRequest = new MomoPayCallBackRequest()
                                            {
                                                IdGuid = requestRefrenceId,
                                                CallBackType = (int)MOMOPayConstants.WalletCallBackType
                                                    .TransferDeliveryAmount,
                                                CallBackStatus = (int)MOMOPayConstants.CallBackEvents.Initial,
                                                MerchantRefId = momoPaySettelment.MerchantRefId,
                                                TerminalNodeId = transaction.TerminalNodeId,
                                                MobileNumber = childMerchantMomoPayAccount.MomoPayMobileNumber,
                                                TransactionId = momoPaySettelment.TransactionId,
                                                HostRefId = host.HostRefId,
                                                TransactionDeliveryAmount = momoPaySettelment.Amount,
                                                TransactionAmount = transactionamount,
                                                MasterTransactionId = masterTransaction.ID
                                            };

                                            MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(
                                                momoPayCallBackRequest);
                                            // Queued with the same Guid key as the callback row,
                                            // to run five minutes from now.
                                            MoMoPayCallBackManager.PendingRequests.TryAdd(requestRefrenceId,
                                                new PendingRequest
                                                {
                                                    RunTime = DateTime.Now.AddMinutes(5),
                                                    CallBackType = (int)MOMOPayConstants.WalletCallBackType
                                                        .TransferDeliveryAmount,
                                                    MobileNumber = childMerchantMomoPayAccount.MomoPayMobileNumber,
                                                    HostId = host.HostID,
                                                    TransactionId = transaction.ID,
                                                    MerchantRefId = (int)momoPaySettelment.MerchantRefId,
                                                    TransactionDeliveryAmount = momoPaySettelment.Amount,
                                                    TransactionAmount = transactionamount,
                                                    MasterTransactionId = masterTransaction.ID
                                                });
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Written inside the original-id branch, so the success log covers both the
                    // zero path and the transfer path but not a call without an id.
                    var encInternalRequest = !string.IsNullOrWhiteSpace(InternalRequest)
                        ? RC5DataEncryption.EncryptData(InternalRequest)
                        : null;
                    var encInternalResponse = !string.IsNullOrWhiteSpace(InternalResponse)
                        ? RC5DataEncryption.EncryptData(InternalResponse)
                        : null;
                    var encExternalRequest = !string.IsNullOrWhiteSpace(ExternalRequest)
                        ? RC5DataEncryption.EncryptData(ExternalRequest)
                        : null;
                    var encExternalResponse = !string.IsNullOrWhiteSpace(ExternalResponse)
                        ? RC5DataEncryption.EncryptData(ExternalResponse)
                        : null;
                    long logId = 0;
                    var merchantIdInt = int.Parse(childMerchantReq.MerchantRefId.ToString());
                    LogManager.LogCommunicationMessage(encInternalRequest, encInternalResponse, encExternalRequest,
                        encExternalResponse, logId, int.Parse(childMerchantReq.TerminalNodeId.ToString()), merchantIdInt,
                        null, null, 0, null, currCommunicationLogId, "TransferDeliveryAmount");
                }
            }
            catch (Exception ex)
            {
                // The catch block encrypts all four strings without the blank checks used on the
                // success path.
                var encInternalRequest = RC5DataEncryption.EncryptData(InternalRequest);
                var encInternalResponse = RC5DataEncryption.EncryptData(InternalResponse);
                var encExternalRequest = RC5DataEncryption.EncryptData(ExternalRequest);
                var encExternalResponse = RC5DataEncryption.EncryptData(ExternalResponse);
                long logId = 0;
                // Parsed the same way as on the success path; a value that is not an integer makes
                // this line throw inside the catch block.
                var merchantIdInt = int.Parse(childMerchantReq.MerchantRefId.ToString());
                LogManager.LogCommunicationMessage(encInternalRequest, encInternalResponse, encExternalRequest,
                    encExternalResponse, logId, int.Parse(childMerchantReq.TerminalNodeId.ToString()), merchantIdInt,
                    null, null, 0, null, currCommunicationLogId, "TransferDeliveryAmount");
                LogManager.LogException(ex, currCommunicationLogId);
                throw ex;
            }
        }

        /// <summary>
        /// Pays a sub-merchant's commission from the settlement record named by
        /// CommissionOriginalId. The amount is not passed in: it is the child transaction amount
        /// minus the master ledger row's MDRCalcValue. For example, 10000 minus 250 gives 9750,
        /// which is converted for the transfer and stored as 9750 on the callback row and the
        /// pending request. Zero handling, the guards, the HTTP 202 rule and the callback queueing
        /// match the other two transfer methods, and the log is written after the id check, so it
        /// is written on every call.
        /// </summary>
        public static void TransferCommissionAmount(MomoPaySettelmentAfterDelivery childMerchantReq, int hostId)
        {
            MomoPaySettelmentAfterDelivery momoPaySettelment = new MomoPaySettelmentAfterDelivery();
            momoPaySettelment.ServiceName = "TransferCommissionAmount";
            try
            {
                // A missing CommissionOriginalId skips straight to logging.
                if ((long?)childMerchantReq.CommissionOriginalId != null)
                {
                    momoPaySettelment =
                        MomoPaySettelmentAfterDeliveryDbHelper.GetById((long)childMerchantReq.CommissionOriginalId);
                    InternalRequest = Newtonsoft.Json.JsonConvert.SerializeObject(momoPaySettelment);
                    // The zero test uses the record's Amount, even though the amount actually
                    // transferred below is computed differently.
                    if (momoPaySettelment?.Amount == 0)
                    {
                        momoPaySettelment.IsSettled = true;
                        MomoPaySettelmentAfterDeliveryDbHelper.SaveMomoPaySettelmentAfterDelivery(momoPaySettelment);
                        
                        // Same all-settled rule: refund records are excluded, and an empty list
                        // counts as settled.
                        var allSettled = !MomoPaySettelmentAfterDeliveryDbHelper.GetAllMasterTransactionSubMerchantsData(
                                momoPaySettelment.MasterTransactionId)
                                .Where(x => !x.IsRefund).Any(x => x.IsSettled == false);
                        var masterTransaction =
                            AMSTransactionsDBHelper.GetAMSTransactionByTxnId(momoPaySettelment.MasterTransactionId);
                        // Closes the master only once, on the first call that finds every child
                        // settled.
                        if (allSettled && !masterTransaction.IsSettled)
                        {
                            masterTransaction.IsSettled = true;
                            AMSTransactionsDBHelper.SaveAMSTransaction(masterTransaction);
                            // Offsetting withdrawal row with negated gross and net amounts and
                            // zero fees, saved already settled.
                            AMSTransactionsDBHelper.SaveAMSTransaction(new AMSTransactions
                            {
                                TxnId = masterTransaction.TxnId,
                                TransactionTypeId =
                                    (int)Common.Constants.TransactionType.MoMoPayTransferToOVAMaster,
                                Amount = (decimal)-1 * masterTransaction.Amount,
                                CRDRType = 0.0M,
                                MDRCalcValue = 0.0M,
                                ConvFees = 0.0M,
                                Tips = 0.0M,
                                AcqFees = 0.0M,
                                NetAmount = (masterTransaction.NetAmount * -1),
                                CreateDateTime = DateTime.Now,
                                UpdateDateTime = DateTime.Now,
                                ConsumerAmount = 0.0M,
                                MerchantRefID = masterTransaction.MerchantRefID,
                                IsSettled = true,
                                IsWithdrawal = true,
                                IsSuspect = false
                            });
                        }
                    }
                    else
                    {
                        // Rejects records that are already settled or refunded before any wallet
                        // traffic.
                        if (momoPaySettelment.IsSettled)
                            throw new SOLRANEXBusinessException(Common.Constants.MwServerConstants
                                .TransactionAlreadySetteled);
                        if (momoPaySettelment.IsRefund)
                            throw new SOLRANEXBusinessException(Common.Constants.MwServerConstants
                                .TransactionAlreadyRefunded);
                        HostsCommunicator host =
                            MWServer.Instance?.HostsFactory?.HostsList?.FirstOrDefault(x => x.HostID == hostId);
                        if (host != null)
                        {
                            var childMerchant = MerchantDBHelper.GetMerchant(momoPaySettelment.MerchantRefId);
                            if (childMerchant != null && childMerchant.IsMoMoPay)
                            {
                                if (childMerchant.MomoPayAccountId != null)
                                {
                                    var childMerchantMomoPayAccount =
                                        MomoPayAccountDbHelper.GetMomoPayAccount(
                                            (long)childMerchant.MomoPayAccountId);
                                    // The account must have the commission flag set; otherwise no
                                    // transfer is made.
                                    if (childMerchantMomoPayAccount.IsCommission)
                                    {
                                        if (momoPaySettelment.TransactionId != null)
                                        {
                                            var transaction =
                                                TransactionDBHelper.GetTransaction(
                                                    (long)momoPaySettelment.TransactionId);
                                            var masterTransaction =
                                                TransactionDBHelper.GetTransaction(
                                                    momoPaySettelment.MasterTransactionId);
                                            var decimalplaces =
                                                CurrencyManagement.GetDecimalFraction(masterTransaction.CurrencyId);
                                            // The master's ledger row supplies MDRCalcValue, which
                                            // is subtracted from the child amount to get the
                                            // commission.
                                            var masterTransactionAMS =
                                                AMSTransactionsDBHelper.GetAMSTransactionByTxnId(momoPaySettelment.MasterTransactionId);

                                            // Commission equals child transaction amount minus
                                            // MDR. The nullable subtraction gives null if either
                                            // side is null, and the later .Value then throws.
                                            var amount = AmountConverter.ConvertFromPiaster(
                                                transaction.Amount - masterTransactionAMS.MDRCalcValue, decimalplaces);
                                            var requestRefrenceId = Guid.NewGuid();
                                            var momoPayConfigrations = new MOMOPayConfigurations()
                                            {
                                                TransactionType = MOMOPayConstants.MOMOPayTransactionType.Transfer,
                                                RequestReferenceId = requestRefrenceId.ToString(),
                                            };
                                            TransferReq transferRequest = new TransferReq()
                                            {
                                                amount = AmountConverter.ToString(amount),
                                                currency = CacheManager.Instance.CurrencyList
                                                    .FirstOrDefault(s => s.Id == masterTransaction.CurrencyId)
                                                    ?.Describtion,
                                                externalId = transaction.ID.ToString(),
                                                payee = new Payer()
                                                {
                                                    partyId = childMerchantMomoPayAccount.MomoPayMobileNumber,
                                                    partyIdType = "MSISDN",
                                                },
                                                payeeNote = amount.ToString(),
                                                payerMessage =
                                                    string.Format(
                                                        "Transfer for transaction id {0} with total amount {1} and net amount {2}  original trx ID {3}  URN {4}",
                                                        transaction.ID,
                                                        AmountConverter.ConvertFromPiaster(
                                                            (transaction.Amount), decimalplaces), amount.ToString(),
                                                        masterTransaction.ExternalReceiptNo, masterTransaction.URN),
                                            };
                                            // The payer message replaces payeeNote, as in the
                                            // other transfer methods.
                                            transferRequest.payeeNote = transferRequest.payerMessage;
                                            ExternalRequest = JsonConvert.SerializeObject(transferRequest);
                                            var response =
                                                host.SendMessage(transferRequest, momoPayConfigrations);
                                            ExternalResponse = JsonConvert.SerializeObject(response);
                                            // The direct cast lets null through to the check,
                                            // which then throws ErrorResponseCode just as it does
                                            // for a non-202 status.
                                            var momoPayExternalRes = (MOMOPayExternalRes)response;
                                            if (momoPayExternalRes == null ||
                                                momoPayExternalRes.ResponseCode != HttpStatusCode.Accepted)
                                                throw new SOLRANEXBusinessException(Common.Constants.MwServerConstants
                                                    .ErrorResponseCode);

                                            // TransactionAmount is the same amount minus MDR, cast
                                            // to long, which truncates toward zero. For example,
                                            // 9750.6 becomes 9750.
                                            var momoPayCallBackRequest = new MomoPayCallBackRequest()
                                            {
                                                IdGuid = requestRefrenceId,
                                                CallBackType =
                                                    (int)MOMOPayConstants.WalletCallBackType.TransferCommissionAmount,
                                                CallBackStatus = (int)MOMOPayConstants.CallBackEvents.Initial,
                                                MerchantRefId = momoPaySettelment.MerchantRefId,
                                                TerminalNodeId = transaction.TerminalNodeId,
                                                MobileNumber = childMerchantMomoPayAccount.MomoPayMobileNumber,
                                                TransactionId = momoPaySettelment.TransactionId,
                                                HostRefId = host.HostRefId,
                                                TransactionAmount = (long)(transaction.Amount -
                                                                     masterTransactionAMS
                                                                         .MDRCalcValue)
                                                    .Value,
                                                MasterTransactionId = masterTransaction.ID
                                            };

                                            MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(
                                                momoPayCallBackRequest);
                                            // Pending entry under the same Guid, due five minutes
                                            // from now, carrying the truncated commission amount.
                                            MoMoPayCallBackManager.PendingRequests.TryAdd(requestRefrenceId,
                                                new PendingRequest
                                                {
                                                    RunTime = DateTime.Now.AddMinutes(5),
                                                    CallBackType =
                                                        (int)MOMOPayConstants.WalletCallBackType
                                                            .TransferCommissionAmount,
                                                    MobileNumber = childMerchantMomoPayAccount.MomoPayMobileNumber,
                                                    HostId = host.HostID,
                                                    TransactionId = transaction.ID,
                                                    MerchantRefId = (int)momoPaySettelment.MerchantRefId,
                                                    TransactionAmount = (long)(transaction.Amount - masterTransactionAMS
                                                        .MDRCalcValue).Value,
                                                    MasterTransactionId = masterTransaction.ID
                                                });
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Runs after the id check, so every call that does not throw writes a
                // communication entry. The strings are encrypted without blank checks.
                var encInternalRequest = RC5DataEncryption.EncryptData(InternalRequest);
                var encInternalResponse = RC5DataEncryption.EncryptData(InternalResponse);
                var encExternalRequest = RC5DataEncryption.EncryptData(ExternalRequest);
                var encExternalResponse = RC5DataEncryption.EncryptData(ExternalResponse);
                long logId = 0;
                // The merchant and terminal ids come from the caller's request, not from the
                // loaded record.
                var merchantIdInt = int.Parse(childMerchantReq.MerchantRefId.ToString());
                LogManager.LogCommunicationMessage(encInternalRequest, encInternalResponse, encExternalRequest,
                    encExternalResponse, logId, int.Parse(childMerchantReq.TerminalNodeId.ToString()), merchantIdInt,
                    null, null, 0, null, currCommunicationLogId, "TransferCommissionAmount");
            }
            catch (Exception ex)
            {
                // Failure path: it logs the communication entry and the exception under the same
                // log id, then rethrows.
                var encInternalRequest = RC5DataEncryption.EncryptData(InternalRequest);
                var encInternalResponse = RC5DataEncryption.EncryptData(InternalResponse);
                var encExternalRequest = RC5DataEncryption.EncryptData(ExternalRequest);
                var encExternalResponse = RC5DataEncryption.EncryptData(ExternalResponse);
                long logId = 0;
                var merchantIdInt = int.Parse(childMerchantReq.MerchantRefId.ToString());
                LogManager.LogCommunicationMessage(encInternalRequest, encInternalResponse, encExternalRequest,
                    encExternalResponse, logId, int.Parse(childMerchantReq.TerminalNodeId.ToString()), merchantIdInt,
                    null, null, 0, null, currCommunicationLogId, "TransferCommissionAmount");
                LogManager.LogException(ex, currCommunicationLogId);
                throw ex;
            }
        }

        /// <summary>
        /// Creates and saves an approved purchase transaction for a MoMoPay merchant inside a
        /// ReadCommitted transaction scope, then notifies the merchant and aggregator URLs that are
        /// configured. The date is bank-adjusted only when the environment resource names
        /// Production; otherwise it is local time. Reported is set to the larger of the two
        /// notification results and saved again only when at least one URL exists. The saved
        /// transaction, with its new ID, is returned.
        /// </summary>
        public static Transaction StoreTransaction(Merchant merchant, Terminal terminal, long amountTxn,
            int currencyCode, string merchantReference,
            HostsCommunicator host)
        {
            // Compares the environment name resource with the Production enum's name. Only in
            // production does the date come from GetDateTimeZone with the merchant's bank;
            // elsewhere it is DateTime.Now.
            DateTime transactionDate = (EnvironmentName.Production.ToString() ==
            SOLRANEX_App_GlobalResources.EnvironmentName) ?
            GetDateTimeZone(null, merchant.BankId) : DateTime.Now;
            long trnxID = 0;
            Transaction transaction = null;
            // ReadCommitted isolation; TransactionScopeOption.Required joins an ambient
            // transaction if one exists, otherwise it starts a new one.
            var option = new System.Transactions.TransactionOptions();
            option.IsolationLevel = System.Transactions.IsolationLevel.ReadCommitted;

            using (System.Transactions.TransactionScope scope =
                new System.Transactions.TransactionScope(System.Transactions.TransactionScopeOption.Required, option))
            {
                transaction = new Transaction();
                transaction.Date = transactionDate;
                transaction.Amount = Convert.ToDecimal(amountTxn);
                transaction.MerchantId = merchant.MerchantId;
                transaction.MerchantRefId = merchant.MerchantRefId;
                transaction.TerminalId = terminal.TerminalId;
                transaction.TerminalNodeId = terminal.NodeId;
                transaction.CurrencyId = (short)currencyCode;
                // Saved as a successful purchase, using the success action code converted to an
                // int.
                transaction.ResponseCode = Convert.ToInt32(MiGSConstants.SuccessActionCode);
                transaction.TxnTypeId = Convert.ToInt32(Common.Constants.TransactionType.PurchaseTxn);
                transaction.MerchantName = merchant.MerchantName;
                transaction.AggregatorId = merchant.AggregatorId;
                 
                // The row is flagged IsRefund even though its type is PurchaseTxn.
                transaction.IsRefund = true;
                transaction.HostRefId = host.HostRefId;
                transaction.URN = merchantReference;
                // CardNo holds the mobile number of the merchant's MoMoPay account. A missing
                // account id becomes 0 through GetValueOrDefault, and an account that is not found
                // leaves CardNo null.
                transaction.CardNo = MomoPayAccountDbHelper.GetMomoPayAccount(merchant.MomoPayAccountId.GetValueOrDefault())
                    ?.MomoPayMobileNumber;
                // The first save returns the new id, which is written back so the notifications
                // and the later save refer to this row.
                trnxID = TransactionDBHelper.SaveTransaction(transaction);
                transaction.ID = trnxID;
                // Loads the merchant's notification channel, which gives the merchant URL, the
                // aggregator URL and their secret keys.
                var merchants = new FetchMerchantChannel().ExecuteOperation(new FetchMerchantChannelReq()
                { Merchant = merchant });
                var hasNotify = (!string.IsNullOrWhiteSpace(merchants.NotifyURL) || !string.IsNullOrWhiteSpace(merchants.AggNotifyURL));
                //Notifying service code as a default error to be overrided if notify is sent.
                int reportingStatus = (int)MwDefinitions.ReportingServices.Failed;
                // Both statuses start as Failed. A successful notification overwrites the matching
                // one with the result returned by Notifiy.
                int finalStatus = (int)MwDefinitions.ReportingServices.Failed;
                if (hasNotify)
                {
                    // The merchant-level notification uses the merchant's own URL and key.
                    if (!string.IsNullOrWhiteSpace(merchants.NotifyURL))
                    {
                        reportingStatus = (int)MwDefinitions.ReportingServices.Success;
                        // The stored key is decrypted with RC4 when present; otherwise the shared
                        // terminal secret key constant is used.
                        var notifySecretKey = !string.IsNullOrWhiteSpace(merchants.NotifySecretKey) ? RC4DataEncryption.DecryptData(merchants.NotifySecretKey) :
                                    MwServerConstants.TerminalSecretKey;
                        // MerchantId and TerminalId are decimals and are floored before
                        // formatting. DateTimeLocalTrxn uses the current local time, while
                        // AuthorizationDateTime uses the transaction date, which may be
                        // bank-adjusted. Both use the 24-hour yyyyMMddHHmmss format. Amount is the
                        // raw amountTxn as given, and Tip is 0 because TipAmount was never set.
                        NotifyPaymentReq notifyPayment = new NotifyPaymentReq
                        {
                            MerchantId = Math.Floor(merchant.MerchantId).ToString(),
                            TerminalId = Math.Floor(terminal.TerminalId).ToString(),
                            DateTimeLocalTrxn = DateTime.Now.ToString("yyyyMMddHHmmss"),
                            AuthorizationDateTime = transaction.Date.GetValueOrDefault().ToString("yyyyMMddHHmmss"),
                            Message = "Approved",
                            PaidThrough = TransactionChannel.MIGS.ToString(),
                            SystemReference = trnxID.ToString(),
                            Amount = amountTxn.ToString(),
                            Tip = (transaction.TipAmount ?? 0).ToString(),
                            Currency = currencyCode.ToString(),
                            Status = "Success",
                            ActionCode = MiGSConstants.SuccessActionCode,
                        };

                        reportingStatus = SendNotificationToMerchant.Notifiy(notifyPayment, merchants.NotifyURL,
                        notifySecretKey, merchant.MerchantRefId, terminal.NodeId, false);
                    }
                    // The aggregator notification runs independently of the merchant one, so both
                    // can be sent in the same call.
                    if (!string.IsNullOrWhiteSpace(merchants.AggNotifyURL))
                    {
                        finalStatus = (int)MwDefinitions.ReportingServices.Success;
                        // Overwrites the URL and key on the fetched channel object. This is safe
                        // at this point because the merchant notification has already been sent
                        // with the original values.
                        merchants.NotifyURL = merchants.AggNotifyURL;
                        merchants.NotifySecretKey = merchants.AggNotifySecretKey;
                        var notifySecretKey = !string.IsNullOrWhiteSpace(merchants.NotifySecretKey) ? RC4DataEncryption.DecryptData(merchants.NotifySecretKey) :
                                   MwServerConstants.TerminalSecretKey;
                        NotifyPaymentReq notifyPayment = new NotifyPaymentReq
                        {
                            MerchantId = Math.Floor(merchant.MerchantId).ToString(),
                            TerminalId = Math.Floor(terminal.TerminalId).ToString(),
                            DateTimeLocalTrxn = DateTime.Now.ToString("yyyyMMddHHmmss"),
                            AuthorizationDateTime = transaction.Date.GetValueOrDefault().ToString("yyyyMMddHHmmss"),
                            Message = "Approved",
                            PaidThrough = TransactionChannel.MIGS.ToString(),
                            SystemReference = trnxID.ToString(),
                            Amount = amountTxn.ToString(),
                            Tip = (transaction.TipAmount ?? 0).ToString(),
                            Currency = currencyCode.ToString(),
                            Status = "Success",
                            ActionCode = MiGSConstants.SuccessActionCode,
                        };

                        finalStatus = SendNotificationToMerchant.Notifiy(notifyPayment, merchants.NotifyURL,
                        notifySecretKey, merchant.MerchantRefId, terminal.NodeId, false);
                    }

                    // Keeps the larger numeric status of the two notifications. With only one URL
                    // configured, the other status stays at its Failed default and takes part in
                    // the comparison.
                    transaction.Reported = reportingStatus >= finalStatus ? reportingStatus : finalStatus;
                    transaction.ID = trnxID;
                    // The second save persists Reported; when neither URL is configured, this save
                    // and the status update are both skipped.
                    TransactionDBHelper.SaveTransaction(transaction);
                }
                // Commits the scope. An exception before this line disposes the scope without
                // completing it, so the database work inside it is rolled back.
                scope.Complete();
            }

            return transaction;
        }

        /// <summary>
        /// Runs the shadow-balance limit check and then the success update for a MoMoPay purchase,
        /// with MDR set to 0. When the bank's NotAllowedForPts setting parses as true, netAmount is
        /// first rounded down to a whole number. For example, 97.65 becomes 97.
        /// </summary>
        public static void StoreAMSTransaction(Merchant merchant, Terminal terminal, Transaction transaction,
            long amount, decimal netAmount)
        {
            // A missing or non-boolean setting fails TryParse and leaves netAmount unrounded.
            if (bool.TryParse(
                    SysConfigurationManager.GetConfParameterValue(
                        ConfParameterConstants.NotAllowedForPts, merchant.BankId),
                    out bool notAllowPts) && notAllowPts)
                netAmount = Math.Floor(netAmount);
            ValidateShadowBalance validateShadowBalance = new ValidateShadowBalance();
            // The limit check runs first, with the same transaction, merchant, amount and net
            // amount as the success call below.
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
                TxnTypeId = (int)Common.Constants.TransactionType.PurchaseTxn,
            }, false);

            // The success call repeats the request with IsSetNetAmount set to true so the supplied
            // net amount is applied.
            validateShadowBalance.ShadowBalanceSuccess(new ValidateShadowBalanceReq
            {
                CurrencyId = transaction.CurrencyId,
                CurrentMerchant = merchant,
                MDRValue = 0,
                TxnAmount = amount.ToString(),
                //for MOMOPay NetAmount differ than amounts Adjustment
                NetAmount = netAmount,
                TerminalId = terminal.TerminalId.ToString(),
                Transaction = transaction,
                TrxnId = transaction.ID,
                TxnTypeId = (int)Common.Constants.TransactionType.PurchaseTxn,
                IsSetNetAmount = true
            }, false);
        }

        /// <summary>
        /// Closes a bulk master transaction after an R2P status response. It marks the master
        /// ledger row settled and adds the offsetting withdrawal row with negated gross and net
        /// amounts. The row's ExternalReferenceId is the response's financialTransactionId, or null
        /// when the response is null. Unlike the zero-amount paths above, it does not test
        /// IsSettled before writing.
        /// </summary>
        public static void SettleBulkTransaction(GetR2PStatusRes getTransferStatusRes, Transaction bulkTransaction)
        {
            try
            {
                // Loaded by the bulk transaction's id; the settled flag is saved before the
                // withdrawal row is added.
                var masterTransaction = AMSTransactionsDBHelper.GetAMSTransactionByTxnId(bulkTransaction.ID);
                masterTransaction.IsSettled = true;
                AMSTransactionsDBHelper.SaveAMSTransaction(masterTransaction);

                AMSTransactionsDBHelper.SaveAMSTransaction(new AMSTransactions
                {
                    TxnId = masterTransaction.TxnId,
                    TransactionTypeId = (int)Common.Constants.TransactionType.MoMoPayTransferToOVAMaster,
                    Amount = (decimal)-1 * masterTransaction.Amount,
                    CRDRType = 0.0M,
                    MDRCalcValue = 0.0M,
                    ConvFees = 0.0M,
                    Tips = 0.0M,
                    AcqFees = 0.0M,
                    NetAmount = (masterTransaction.NetAmount * -1),
                    CreateDateTime = DateTime.Now,
                    UpdateDateTime = DateTime.Now,
                    ConsumerAmount = 0.0M,
                    MerchantRefID = masterTransaction?.MerchantRefID,
                    IsSettled = true,
                    IsWithdrawal = true,
                    IsSuspect = false,
                    ExternalReferenceId = getTransferStatusRes?.financialTransactionId
                });
            }
            catch (Exception e)
            {
                // Rethrows without logging, so the caller handles any database error.
                throw e;
            }
        }

        /// <summary>
        /// Returns the current time shifted by the bank's configured offset from UTC. When bankId
        /// is null, the bank id is taken from the merchant found by merchantId, which defaults to 0
        /// when it is also null. If DefaultAddedHourToTimezoneUTC parses as an integer, the result
        /// is UtcNow plus that many hours. For example, 3 gives UTC+3, and 0 gives plain UTC. A
        /// missing or non-numeric setting falls back to local DateTime.Now.
        /// </summary>
        private static DateTime GetDateTimeZone(decimal? merchantId = null, long? bankId = null)
        {
            if (bankId == null)
            {
                // Looked up only when no bank id was passed; a merchant that is not found leaves
                // bankId null for the setting lookup.
                var merchant = MerchantDBHelper.GetMerchantByMerchantId(merchantId.GetValueOrDefault(), false);
                if (merchant != null)
                    bankId = merchant.BankId;
            }
            var defaultHourAdder = 0;
            // TryParse writes 0 into defaultHourAdder on failure, but that value is not used
            // because the method then returns local time.
            if (int.TryParse(SysConfigurationManager.GetConfParameterValue(
                    ConfParameterConstants.DefaultAddedHourToTimezoneUTC,
                    bankId), out defaultHourAdder))
                return DateTime.UtcNow.AddHours(defaultHourAdder);
            return DateTime.Now;
        }

        /// <summary>
        /// Overload for the transfer-status response, with the same steps as the R2P version. It
        /// marks the master ledger row settled and adds a negated withdrawal row that carries the
        /// response's financialTransactionId.
        /// </summary>
        public static void SettleBulkTransaction(GetTransferStatusRes getTransferStatusRes, Transaction bulkTransaction)
        {
            try
            {
                // The master row must exist; the flag is set and saved before the offsetting row
                // is written.
                var masterTransaction = AMSTransactionsDBHelper.GetAMSTransactionByTxnId(bulkTransaction.ID);
                masterTransaction.IsSettled = true;
                AMSTransactionsDBHelper.SaveAMSTransaction(masterTransaction);

                AMSTransactionsDBHelper.SaveAMSTransaction(new AMSTransactions
                {
                    TxnId = masterTransaction.TxnId,
                    TransactionTypeId = (int)Common.Constants.TransactionType.MoMoPayTransferToOVAMaster,
                    Amount = (decimal)-1 * masterTransaction.Amount,
                    CRDRType = 0.0M,
                    MDRCalcValue = 0.0M,
                    ConvFees = 0.0M,
                    Tips = 0.0M,
                    AcqFees = 0.0M,
                    NetAmount = (masterTransaction.NetAmount * -1),
                    CreateDateTime = DateTime.Now,
                    UpdateDateTime = DateTime.Now,
                    ConsumerAmount = 0.0M,
                    MerchantRefID = masterTransaction?.MerchantRefID,
                    IsSettled = true,
                    IsWithdrawal = true,
                    IsSuspect = false,
                    ExternalReferenceId = getTransferStatusRes?.financialTransactionId
                });
            }
            catch (Exception e)
            {
                // Rethrows to the caller without additional logging.
                throw e;
            }
        }
    }
}
