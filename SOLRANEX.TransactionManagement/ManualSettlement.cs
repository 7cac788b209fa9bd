/*
 * Approves or rejects approval batches given as a comma-separated id list, in ascending id order.
 * Only batches still marked New are changed. Approval marks the batch's AMS and aggregate
 * transactions as either settled or suspect. A settle batch with no settle parent also gets a
 * negative withdrawal AMS transaction. Balances and shadow balances are then updated. Audit rows
 * for these changes are written later by Hangfire background jobs that call the public Audit
 * methods. When a child batch's parent already has a withdrawal, the parent's withdrawal amount or
 * its aggregate link is refreshed afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Common.DbPropertyLayer;
using Common.Constants;
using Common.Message;
using Common.Message.TransactionMessages;
using SOLRANEX.DBHelper;
using Framework.Core;
using Hangfire;
using SOLRANEX.Security;
using Framework.Manager;

namespace SOLRANEX.TransactionManagement
{
    public class ManualSettlement : ManualSettlement<Common.Message.TransactionMessages.ManualSettlementReq
        , Common.Message.TransactionMessages.ManualSettlementRes> { }

    public class ManualSettlement<T, R> : Framework.Core.TransformOperationBase<T, R>
        where T : Common.Message.TransactionMessages.ManualSettlementReq, new()
        where R : Common.Message.TransactionMessages.ManualSettlementRes, new()
    {
        /// <summary>
        /// Instance field created with each operation object.
        /// </summary>
        AMSService amsService = new AMSService();

        protected override void Execute(T requestParameter, R responseParameter)
        {
            // For example, "12,3,7" becomes [3, 7, 12]. An empty entry such as "1,,2" makes
            // Convert.ToInt32 throw FormatException before any batch is touched.
            var idsList = requestParameter.BatchIdsList.Split(',').Select(s => Convert.ToInt32(s)).OrderBy(s => s).ToList();
            // A single-column table of long IDs that is passed to IsBatchValidToSuspect for each
            // batch.
            var MerchantList = new DataTable("MerchantIDList");
            MerchantList.Columns.Add("ID", typeof(long));
            foreach (var id in idsList)
            {
                var batch = ApprovalBatchDBHelper.GetApprovalBatch(id);
                // Batches in any other status are skipped without error, so resubmitting an
                // already handled id changes nothing.
                if (batch.Status == (int)BatchStatus.New)
                {
                    // The parent batch is loaded up front because both the withdrawal decision and
                    // the later parent adjustment depend on it.
                    ApprovalBatch mainBatch = null;
                    if (batch.ParentId.HasValue)
                        mainBatch = ApprovalBatchDBHelper.GetApprovalBatch(batch.ParentId.Value);
                    if (requestParameter.ApprovalStatus == (int)BatchStatus.Rejected)
                    {
                        batch.Status = (int)BatchStatus.Rejected;
                        batch.RejectReason = requestParameter.RejectReason;
                    }
                    else
                    {
                        // Only suspect batches (IsSettle false) go through this check; settle
                        // batches skip straight to the status test below.
                        if (!batch.IsSettle && !ApprovalBatchDBHelper.IsBatchValidToSuspect(MerchantList, id))
                        {
                            batch.Status = (int)BatchStatus.Error;
                            batch.RejectReason = "There are some transactions have (Refund/Void) not included in batch";
                        }
                        // This test fails after the Error assignment above, which skips all AMS
                        // and balance updates for that batch.
                        if (batch.Status == (int)BatchStatus.New)
                        {
                            // Any ids returned mean some of the batch's details were already
                            // handled. The batch becomes Duplicated, but the AMS, aggregate and
                            // balance updates below still run, just as they do for Approved.
                            var siblingsId = ApprovalBatchDetailDBHelper.UpdateApprovalBatchDetailStatusId(batch.ID);
                            if (siblingsId.Count > 0)
                            {
                                batch.Status = (int)BatchStatus.Duplicated;
                                batch.RejectReason = $"There are some transactions are {(batch.IsSettle ? "settled" : "suspected")} before.";
                            }
                            else batch.Status = (int)BatchStatus.Approved;

                            // Suspect batches get the approval time now; settle batches pass null.
                            var approveDate = !batch.IsSettle ? DateTime.Now : (DateTime?)null;
                            // The settled and suspect flags are passed as opposites, so each
                            // transaction is marked as one or the other.
                            var amsList = AMSTransactionsDBHelper.UpdateAMSTransactionListByBatchId(batch.ID, batch.IsSettle, !batch.IsSettle, approveDate);
                            // Hangfire serializes batch and amsList into the job, so the audit
                            // records them as they were when the job was enqueued.
                            BackgroundJob.Enqueue(() => AuditAMSTransaction(batch, amsList));

                            AggAMSTransactionsDBHelper.UpdateAggAMSTransactionListByBatchId(batch.ID, batch.IsSettle, !batch.IsSettle);

                            //If settle, insert new withdrawal to AMSTransaction based on the sum amount
                            if (batch.IsSettle)
                            {
                                // A withdrawal is created only when the batch has no parent or the
                                // parent is not a settle batch.
                                if (mainBatch == null || !mainBatch.IsSettle)
                                {
                                    // The withdrawal is the negated batch total. For example, a
                                    // total of 1500 gives Amount and NetAmount of -1500.
                                    var withdrawalAmount = ApprovalBatchDBHelper.GetTotalAMSAmountByBatchID(batch.ID);
                                    // The maker's profile supplies the MerchantRefID for the
                                    // withdrawal.
                                    var currentUser = UserProfileDBHelper.GetUserProfile(batch.MakerId, false);
                                    var amsTransactionID = AMSTransactionsDBHelper.SaveAMSTransaction(new AMSTransactions
                                    {
                                        TxnId = 0,
                                        TransactionTypeId = (int)AMSTransactionType.ManualSettlement,
                                        Amount = withdrawalAmount * -1,
                                        CRDRType = 0,
                                        MDRCalcValue = 0,
                                        ConvFees = 0,
                                        Tips = 0,
                                        AcqFees = 0,
                                        NetAmount = withdrawalAmount * -1,
                                        CreateDateTime = DateTime.Now,
                                        UpdateDateTime = DateTime.Now,
                                        ConsumerAmount = 0,
                                        MerchantRefID = currentUser.MerchantRefId,
                                        IsSettled = true,
                                        IsWithdrawal = true,
                                        IsSuspect = false,
                                    });
                                    // The saved withdrawal's id is stored on the batch, and
                                    // SaveApprovalBatch persists it below.
                                    batch.AMSId = amsTransactionID;
                                }
                            }

                            //update balance
                            var amsBalanceList = AMSBalanceDBHelper.UpdateAMSBalanceListByBatchId(batch.ID);
                            // The balance lists come back from the update calls, and the audits
                            // record the new balances from them.
                            BackgroundJob.Enqueue(() => AuditAMSBalance(amsBalanceList));

                            var shadowBalanceList = ShadowBalanceDBHelper.UpdateShadowBalanceListByBatchId(batch.ID);
                            BackgroundJob.Enqueue(() => AuditShadowBalance(shadowBalanceList));
                        }
                    }
                    // Rejected, Error, Duplicated and Approved batches all get the checker, the
                    // update time and a save here.
                    batch.CheckerId = profile.UserId;
                    batch.UpdateDate = DateTime.Now;
                    ApprovalBatchDBHelper.SaveApprovalBatch(batch);
                    // This runs only for a child whose parent already holds a withdrawal
                    // transaction.
                    if (mainBatch != null && mainBatch.AMSId.HasValue)
                    {
                        if (!batch.IsSettle)
                        {
                            // For a suspect child, the parent's total is recomputed and its
                            // withdrawal rewritten. For example, a new total of 800 sets Amount
                            // and NetAmount to -800.
                            var batchAmountSum = ApprovalBatchDBHelper.GetTotalAMSAmountByBatchID(mainBatch.ID);
                            var mainBatchWithdrawal = AMSTransactionsDBHelper.GetAMSTransaction(mainBatch.AMSId.Value);
                            mainBatchWithdrawal.Amount = batchAmountSum * -1;
                            mainBatchWithdrawal.NetAmount = batchAmountSum * -1;
                            AMSTransactionsDBHelper.SaveAMSTransaction(mainBatchWithdrawal);
                        }
                        // Runs for both settle and suspect children.
                        AggAMSTransactionsDBHelper.UpdateAggAMSTransactionWithdrawalAMSId(batch.ID);
                    }
                }
            }
        }
        /// <summary>
        /// Runs as a Hangfire job, writing one plain-text audit row per shadow balance with
        /// OriginalTrxnId set to 0.
        /// </summary>
        public void AuditShadowBalance(List<ShadowBalance> shadowBalanceList)
        {
            try
            {
                foreach (var shadowBalance in shadowBalanceList)
                {
                    ShadowBalanceAuditDBHelper.ShadowBalanceAuditInsert(new ShadowBalanceAudit
                    {
                        AuditMessage = $"Action = ManualSettlement, New Balance = {shadowBalance.CurrentBalance}",
                        CreateDate = DateTime.Now,
                        MerchantRefId = shadowBalance.MerchantRefId,
                        OriginalTrxnId = 0
                    });
                }
            }
            catch (Exception e)
            {
                // The exception is logged and rethrown, so the Hangfire job is marked as failed
                // instead of completing.
                LogManager.LogException(e);
                throw e;
            }
        }

        /// <summary>
        /// Runs as a Hangfire job, writing one audit row per AMS balance. The message is encrypted
        /// with RC5DataEncryption before it is saved.
        /// </summary>
        public void AuditAMSBalance(List<AMSBalance> amsBalanceList)
        {
            try
            {
                foreach (var AMSBalance in amsBalanceList)
                {
                    AMSBalanceAuditDBHelper.SaveAMSBalanceLog(new AMSBalanceAudit
                    {
                        AMSBalanceId = AMSBalance.AMSBalanceId,
                        CreateDate = DateTime.Now,
                        AuditMessage = RC5DataEncryption.EncryptData($"Action = ManualSettlement, New Balance = {AMSBalance.Balance}")
                    });
                }
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
                throw e;
            }
        }

        /// <summary>
        /// Runs as a Hangfire job, writing one encrypted audit row per AMS transaction. The
        /// recorded flags come from the batch's IsSettle value, with the suspect flag as its
        /// opposite.
        /// </summary>
        public void AuditAMSTransaction(ApprovalBatch batch, List<AMSTransactions> amsList)
        {
            try
            {
                foreach (var ams in amsList)
                {
                    AMSTransactionsAuditDBHelper.SaveAMSTransactionAudit(new AMSTransactionsAudit
                    {
                        AMSTxnID = ams.AMSTransactionId,
                        CreateDateTime = DateTime.Now,
                        AuditMessage = RC5DataEncryption.EncryptData($"Update IsSettled = {batch.IsSettle} IsSuspect = {!batch.IsSettle}"),
                        TrxnId = ams.TxnId
                    });
                }
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
                throw e;
            }
        }
    }
}
