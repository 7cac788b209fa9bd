/*
 * Settles a batch of MoMoPay transfers held after delivery. For each entry in
 * MerchantTransferNonSettleRequests it finds the host that owns the transaction and marks the hold
 * status, the settlement-after-delivery record and the AMS transaction as settled. It then saves a
 * negated AMS entry and queues Hangfire jobs that move the delivery amount, the logistic fees and,
 * when the commission account allows it, the commission. A communication log is saved once per
 * entry. An entry with no host throws before any of its records change. An exception in the
 * transfer part is logged and rethrown, which stops the loop and leaves earlier entries settled.
 */
using System;
using System.Linq;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.MoMoPayManagement;
using Framework.Definitions;
using Framework.Manager;
using Newtonsoft.Json;
using SOLRANEX.DBHelper.Adapters;
using SOLRANEX.EntityDBHelper.Adapters;
using SOLRANEX.Exceptions;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Utilities;

using Hangfire;
using MeezaDigitalIntegrationAdapter.QRParser;
using SOLRANEX.Adapters.Definitions;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine.Definitions;

namespace Framework.Core
{
    public class SettleTransferTransactionsService<T, R> : SOLRANEXOperationBase<T, R>
        where T : SettleTransferTransactionReq, new()
        where R : SettleTransferTransactionRes, new()
    {
        /// <summary>
        /// Receives the id of the most recently saved communication log; each loop pass overwrites
        /// it.
        /// </summary>
        long currCommunicationLogId = 0;

        public override R ExecuteOperation(T requestParameter)
        {
            var response = new R();
            this.InternalRequest = JsonConvert.SerializeObject(requestParameter);
            // A single log object is built once and saved again for every entry in the loop.
            var communicationLogRequest = new CommunicationLog()
            {
                RequestDateTime = DateTime.Now.ToString(),
                ServiceName = nameof(SettleTransferTransactionsService<T, R>),
                MerchantRefId = requestParameter.MerchantRefId,
                TerminalNodeId = requestParameter.TerminalNodeId,

            };

            foreach (var _ in requestParameter.MerchantTransferNonSettleRequests)
            {
                var transaction = TransactionDBHelper.GetTransaction(_.TransactionId);
                // The host is matched on HostRefId among the hosts MWServer has loaded. The
                // null-conditionals make a missing server, factory or list produce null as well,
                // which then throws.
                var host = MWServer.Instance?.HostsFactory?.HostsList?.FirstOrDefault(x => x.HostRefId == transaction.HostRefId);
                if (host == null)
                {
                    throw new InvalidOperationException("No host found for transaction " + _.TransactionId);
                }

                // The hold reason is set to MerchantIsDisabled and the entry is flagged as settled
                // before it is saved.
                _.HoldReason = (int)MomoPayTransferHoldRason.MerchantIsDisabled;
                _.IsSettled = true;
                MomoPayTransferAfterDeliveryStatusDbHelper.SaveMomoPayTransfetAfterDeliveryStatus(_);

                var merchantReq = MomoPaySettelmentAfterDeliveryDbHelper.GetByTxnIdAndMerchantRefId(_.TransactionId, _.MerchantRefId);
                merchantReq.IsSettled = true;
                
                MomoPaySettelmentAfterDeliveryDbHelper.SaveMomoPaySettelmentAfterDelivery(merchantReq);
                
                var amsLog = AMSTransactionsDBHelper.GetAMSTransactionByTxnId(_.TransactionId);
                amsLog.IsSettled = true;
                AMSTransactionsDBHelper.SaveAMSTransaction(amsLog);

                // The new AMS entry negates the original: an Amount of 250 becomes -250 and
                // NetAmount is flipped the same way. All fees are zero, and ExternalReferenceId
                // keeps the original TransactionTypeId as text.
                var amsTransaction = new AMSTransactions
                {
                    TxnId = amsLog.TxnId,
                    TransactionTypeId = (int)TransactionTypesV2.AccountFromAccount,
                    Amount = amsLog.Amount * -1,
                    CRDRType = 0,
                    MDRCalcValue = 0,
                    ConvFees = 0,
                    Tips = 0,
                    AcqFees = 0,
                    NetAmount = amsLog.NetAmount * -1,
                    CreateDateTime = DateTime.Now,
                    UpdateDateTime = DateTime.Now,
                    ConsumerAmount = 0,
                    MerchantRefID = amsLog?.MerchantRefID,
                    IsSettled = true,
                    IsWithdrawal = true,
                    IsSuspect = false,
                    ExternalReferenceId = amsLog.TransactionTypeId.ToString()
                };
                AMSTransactionsDBHelper.SaveAMSTransaction(amsTransaction);


                try
                {
                    // The delivery amount is reduced by what was refunded; for example, 100 - 30 =
                    // 70.
                    var deliveryAmount = merchantReq.DeliveryAmount - _.RefundDeliveryAmount;

                    // Hangfire stores the call with its arguments and runs it later. The transfer
                    // therefore happens after this method returns, and its failures do not reach
                    // the catch below.
                    BackgroundJob.Enqueue(() => MomoPayShared.TransferDeliveryAmount(merchantReq, host.HostID, deliveryAmount));

                    // A null LogisticFeesAmount counts as 0; for example, 20 - 5 refunded gives
                    // 15.
                    var logisticAmount = (merchantReq.LogisticFeesAmount ?? 0) - (_.RefundedLogisticFees);
                    BackgroundJob.Enqueue(() => MomoPayShared.TransferLogisticFees(merchantReq, host.HostID, logisticAmount));

                    // A null host BankId is looked up as 0, and a null commission MomoPayAccountId
                    // becomes account 0.
                    var bankCommission = MerchantDBHelper.GetBankCommissionMerchant(host.BankId ?? 0).MomoPayAccountId ?? 0;
                    var momopayAccountCommission = MomoPayAccountDbHelper.GetMomoPayAccount(bankCommission);

                    // The commission transfer is queued only when the bank's commission account
                    // has AllowTransferCommissionAmount set.
                    if (momopayAccountCommission.AllowTransferCommissionAmount)
                    {
                        BackgroundJob.Enqueue(() => MomoPayShared.TransferCommissionAmount(merchantReq, host.HostID));
                    }

                    // Unlike the transfers, this balance check runs synchronously, using the
                    // request-level merchant and terminal values rather than the entry's.
                    MomoPayShared.CheckMerchantBalance(requestParameter.MerchantRefId, requestParameter.TerminalNodeId,
                        requestParameter.TransactionId, requestParameter.TerminalNodeId, 0);
                    
                    // The log is saved inside the loop, so a batch of three entries writes it
                    // three times.
                    this.InternalResponse = JsonConvert.SerializeObject(response);
                    this.SaveCommunicationLogsAndExceptionLogs(communicationLogRequest,
                        out this.currCommunicationLogId);
                }
                catch (Exception ex)
                {
                    this.InternalResponse = JsonConvert.SerializeObject(response);
                    this.ListExceptionDetails.Add(new ExceptionDetails(ex));
                    this.SaveCommunicationLogsAndExceptionLogs(communicationLogRequest,
                        out this.currCommunicationLogId);
                    // Rethrowing stops the remaining entries. Entries already handled keep their
                    // saved records and queued jobs.
                    throw ex;
                }
            }
        
            // The response is returned as constructed; none of its fields are set above.
            return response;
        }
    }
}
