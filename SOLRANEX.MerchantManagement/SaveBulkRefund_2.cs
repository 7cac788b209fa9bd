/*
 * Starts the bulk refund run for one uploaded refund file. ValidateRequest checks the request, the
 * file's owner and its status, and loads the master and its detail rows into fields that Execute
 * then uses. Execute marks the master Saving, puts it in the shared cache and hands the work to a
 * background task, so the response returns Success before any refund is sent. That task feeds the
 * pending rows through a concurrent queue to up to 20 workers, and each worker builds and runs a
 * refund request per row. The worker that finishes the last row recomputes the master's final
 * status from the database and drops it from the cache.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.TransactionMessages;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.TransactionManagement;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Common.Message.MerchantMessages;
using Framework.Core;
using Framework.Definitions;

namespace SOLRANEX.MerchantManagement
{
    /// <summary>
    /// Instance state is shared by every worker task started from one Execute call.
    /// </summary>
    public class SaveBulkRefund<T, R> : TransformOperationBase<T, R>
        where T : SaveBulkRefundReq, new()
        where R : SaveBulkRefundRes, new()
    {
        /// <summary>
        /// Static, so one mutex guards dequeuing across every instance of this operation in the
        /// process, not only the workers of one file.
        /// </summary>
        private static Mutex mut = new Mutex();
        /// <summary>
        /// Count of rows finished by this instance's workers; it is changed only through
        /// Interlocked.Increment and compared with the queued total to find the last row.
        /// </summary>
        private int CountSaved;
        /// <summary>
        /// Loaded in ValidateRequest; the same object is placed in the cache, so status changes
        /// made on it are what workers see.
        /// </summary>
        private BulkRefundMaster BulkRefundMaster { get; set; }
        private Merchant currentMerchant { get; set; }
        /// <summary>
        /// All detail rows of the master, loaded in ValidateRequest and reloaded once the last row
        /// finishes.
        /// </summary>
        private List<BulkRefundDetails> BulkRefundDetailsList { get; set; }

        #region protected Method
        protected override void ValidateRequest(T requestParameter)
        {
            serviceLogs.AppendLine(string.Format("--- Start ValidateRequest BulkRefundMasterId:{0} - Date {1}", requestParameter.BulkRefundMasterId, System.DateTime.Now));
            // Ids of zero or below are rejected before any database read.
            if (requestParameter.BulkRefundMasterId <= 0)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }
            BulkRefundMaster = BulkRefundMasterDBHelper.GetBulkRefundMaster(requestParameter.BulkRefundMasterId);
            if (BulkRefundMaster == null)
            {
                throw new SOLRANEXSystemException($"Bulk Refund Master File not Found");
            }
            // Only the user who uploaded the file may save it.
            if (BulkRefundMaster != null && BulkRefundMaster.UserId != profile.UserId)
            {
                throw new SOLRANEXSystemException($"User unAuthorized to save this bulk Refund file");
            }
            // Only a freshly uploaded file, or one that ended with errors or was stopped, may be
            // started; any other status, including Saving, is refused, so a file already being
            // saved cannot be started a second time.
            if (BulkRefundMaster != null && BulkRefundMaster.Status != (int)BulkMerchantMasterStatus.UploadedCompleted && BulkRefundMaster.Status != (int)BulkMerchantMasterStatus.FinishedError && BulkRefundMaster.Status != (int)BulkMerchantMasterStatus.Stopped)
            {
                throw new SOLRANEXSystemException($"This file is not enabled to save, Current status {(BulkMerchantMasterStatus?)BulkRefundMaster.Status}");
            }
            if (BulkRefundMaster != null)
            {
                // Loads every row for this master; Execute filters them later.
                BulkRefundDetailsList = BulkRefundDetailsDBHelper.GetBulkRefundDetails(0, BulkRefundMaster.Id);
            }
            serviceLogs.AppendLine(string.Format("--- End ValidateRequest BulkRefundMasterId:{0} - Date {1}", requestParameter.BulkRefundMasterId, System.DateTime.Now));
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            serviceLogs.AppendLine(string.Format("--- Start Execute BulkRefundMasterId:{0} - Date {1}", requestParameter.BulkRefundMasterId, System.DateTime.Now));
            try
            {
                // The Saving status is persisted first; workers keep going only while the cached
                // master still has this status.
                BulkRefundMaster.Status = (int)BulkMerchantMasterStatus.Saving;
                BulkRefundMaster.UpdateDate = System.DateTime.Now;
                BulkRefundMasterDBHelper.SaveBulkRefundMaster(BulkRefundMaster);
                // Success is reported here, before the refunds run; their outcome is written to
                // the rows and the master, not to this response.
                responseParameter.Success = SuccessEnum.Success;
                // The cache entry is replaced rather than updated so that it becomes this very
                // object; a stale copy with another status would make every worker stop at once.
                if (!CacheManager.Instance.BulkRefundMasterList.Any(x => x.Id == BulkRefundMaster.Id))
                {
                    CacheManager.Instance.BulkRefundMasterList.Add(BulkRefundMaster);
                }
                else
                {
                    var oldBulkMerchant = CacheManager.Instance.BulkRefundMasterList.FirstOrDefault(x => x.Id == BulkRefundMaster.Id);
                    CacheManager.Instance.BulkRefundMasterList.Remove(oldBulkMerchant);
                    CacheManager.Instance.BulkRefundMasterList.Add(BulkRefundMaster);
                }
                string maxThreadstr = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.ThreadCountBulkRefundSave);
                var maxThreads = 0;
                // A non-numeric setting aborts before any refund, and the outer catch then marks
                // the master Error.
                if (!Int32.TryParse(maxThreadstr, out maxThreads))
                {
                    throw new SOLRANEXBusinessException("ThreadCountBulkMerchantSave configuration is not valid.");
                }
                #region Task improve performance
                // Execute does not wait for this task, and exceptions thrown inside it are not
                // caught by the surrounding catch.
                Task.Run(() =>
                {
                    serviceLogs.AppendLine(string.Format("--- Start Task SaveBulkRefund BulkRefundMasterId:{0} - Date {1}", requestParameter.BulkRefundMasterId, System.DateTime.Now));
                    // Rows already Approved or Invalid are skipped, so rerunning a Stopped or
                    // FinishedError file resends only rows that failed or never ran.
                    var lst = BulkRefundDetailsList.Where(x => x.Status != (int)BulkRefundStatus.Approved && x.Status != (int)BulkRefundStatus.Invalid).Reverse();
                    // The worker count is capped at 20; with a setting of 0 or less no worker
                    // starts and WaitAll returns at once.
                    maxThreads = maxThreads > 20 ? 20 : maxThreads;
                    ConcurrentQueue<BulkRefundDetails> q = new ConcurrentQueue<BulkRefundDetails>(lst);
                    // Fixed before any worker runs; it is the target the shared counter must
                    // reach.
                    int totalItems = q.Count;
                    List<Task> lstTask = new List<Task>();
                    for (int i = 0; i < maxThreads; i++)
                    {
                        // Starts workers 10 ms apart.
                        Thread.Sleep(10);
                        lstTask.Add(Task.Run(() =>
                        {
                            // Each worker drains the shared queue until it is empty; TryDequeue
                            // can still fail if another worker took the last row after the IsEmpty
                            // check, hence the IsSuccess test.
                            while (!q.IsEmpty)
                            {
                                mut.WaitOne();
                                BulkRefundDetails cr;
                                bool IsSuccess = q.TryDequeue(out cr);
                                mut.ReleaseMutex();
                                if (IsSuccess)
                                {
                                    try
                                    {
                                        // Reads the master back from the shared cache on every
                                        // row, so a cached entry that is missing or no longer
                                        // Saving stops this worker at its next row.
                                        var currentMerchant = CacheManager.Instance.BulkRefundMasterList.FirstOrDefault(x => x.Id == BulkRefundMaster.Id);

                                        if (currentMerchant != null && currentMerchant.Status == (int)BulkMerchantMasterStatus.Saving)
                                        {
                                            if (lst.Any())
                                            {
                                                cr.UpdateDate = DateTime.Now;
                                                // The row is saved as InProgress before the refund
                                                // call, so a row that never completes stays visible
                                                // as such.
                                                cr.Status = (int)BulkRefundStatus.InProgress;
                                                BulkRefundDetailsDBHelper.SaveBulkRefundDetails(cr);


                                                var req = new Common.Message.TransactionMessages.RefundTransactionReq();
                                                // ComposeRequest throws when SystemReference is not
                                                // an integer; that lands in the catch below and
                                                // marks the whole master Error, not just this row.
                                                ComposeRequest(req, cr);
                                                SendRefund(req, cr);

                                                // Only the worker whose increment reaches totalItems
                                                // finalizes. Example: with 50 queued rows, the 50th
                                                // finished row reloads all rows and sets
                                                // FinishedError if any is not Approved or Invalid,
                                                // else FinishedSuccessfully. Rows that throw or are
                                                // left after a break are never counted, and then
                                                // this block does not run.
                                                if (Interlocked.Increment(ref CountSaved) == totalItems && currentMerchant.Status != (int)BulkMerchantMasterStatus.Deleting)
                                                {
                                                    BulkRefundDetailsList = BulkRefundDetailsDBHelper.GetBulkRefundDetails(0, BulkRefundMaster.Id);
                                                    BulkRefundMaster.Status = BulkRefundDetailsList.Any(x => x.Status != (int)BulkRefundStatus.Approved && x.Status != (int)BulkRefundStatus.Invalid) ? (int)BulkMerchantMasterStatus.FinishedError : (int)BulkMerchantMasterStatus.FinishedSuccessfully;
                                                    BulkRefundMaster.UpdateDate = DateTime.Now;
                                                    BulkRefundMasterDBHelper.SaveBulkRefundMaster(BulkRefundMaster);
                                                    if (CacheManager.Instance.BulkRefundMasterList.Any(x => x.Id == BulkRefundMaster.Id))
                                                    {
                                                        var oldBulkMerchant = CacheManager.Instance.BulkRefundMasterList.FirstOrDefault(x => x.Id == BulkRefundMaster.Id);
                                                        // The finished master is dropped from the cache once
                                                        // its final status is saved.
                                                        CacheManager.Instance.BulkRefundMasterList.Remove(oldBulkMerchant);
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                    catch (Exception ex)
                                    {


                                        // Any exception on a row marks the whole master Error and
                                        // evicts it from the cache; the next lookup then finds no
                                        // cached master and each worker stops.
                                        BulkRefundMaster.Status = (int)BulkMerchantMasterStatus.Error;
                                        BulkRefundMaster.UpdateDate = DateTime.Now;
                                        BulkRefundMasterDBHelper.SaveBulkRefundMaster(BulkRefundMaster);
                                        if (CacheManager.Instance.BulkRefundMasterList.Any(x => x.Id == BulkRefundMaster.Id))
                                        {
                                            var oldBulkMerchant = CacheManager.Instance.BulkRefundMasterList.FirstOrDefault(x => x.Id == BulkRefundMaster.Id);
                                            CacheManager.Instance.BulkRefundMasterList.Remove(oldBulkMerchant);
                                        }
                                        LogManager.LogException(ex.Message, ex);
                                    }
                                }
                            }
                        }));
                    }

                    // Waits for all workers before writing the collected log lines.
                    Task.WaitAll(lstTask.ToArray());
                    serviceLogs.AppendLine(string.Format("--- Start Task SaveBulkRefund BulkRefundMasterId:{0} - Date {1}", requestParameter.BulkRefundMasterId, System.DateTime.Now));
                    serviceLogs.AppendLine(string.Format("--- End Execute BulkRefundMasterId:{0} - Date {1}", requestParameter.BulkRefundMasterId, System.DateTime.Now));
                    LogManager.LogMessage(serviceLogs, "SaveBulkRefund");
                });
                #endregion
            }
            catch (Exception ex)
            {


                BulkRefundMaster.Status = (int)BulkMerchantMasterStatus.Error;
                BulkRefundMaster.UpdateDate = DateTime.Now;
                BulkRefundMasterDBHelper.SaveBulkRefundMaster(BulkRefundMaster);
                LogManager.LogException(ex.Message, ex);
            }
        }
        #endregion

        #region Private Method
        /// <summary>
        /// Maps one detail row onto a refund request for the row's transaction; an amount that does
        /// not parse as a decimal is sent as 0.
        /// </summary>
        private void ComposeRequest(RefundTransactionReq req, BulkRefundDetails item)
        {
            req.CurrentUserId = profile.UserId;
            req.TransactionId = Convert.ToInt32(item.SystemReference);
            req.RefundReason = item.RefundReason;
            req.IsBulkRefund = true;
            req.HasToken = true;
            decimal amount;
            decimal.TryParse(item.TransactionAmount, out amount);
            req.Amount = amount;
        }

        /// <summary>
        /// Runs the refund operation for one row and records the result on it: Approved with the
        /// external id, or Error with the first returned error message. Exceptions are caught and
        /// saved as Error, so a failed refund never reaches the worker's catch and never marks the
        /// master Error.
        /// </summary>
        private void SendRefund(RefundTransactionReq req, BulkRefundDetails item)
        {
            try
            {
                var operation = new RefundTransaction();
                operation.AllowAnonymous = true;
                var res = operation.ExecuteOperation(req);
                if (res.Success == SuccessEnum.Success)
                {
                    item.Status = (int)BulkRefundStatus.Approved;
                    item.ExternalTxnId = res.ExternalTxnId;
                    item.Message = "Approved";
                }
                else
                {
                    item.Status = (int)BulkRefundStatus.Error;
                    item.Message = res.Errors[0];
                }
                item.UpdateDate = DateTime.Now;
                BulkRefundDetailsDBHelper.SaveBulkRefundDetails(item);
            }
            catch (Exception ex)
            {
                item.Message = "Can't connect to send Refund.";
                item.Status = (int)BulkRefundStatus.Error;
                BulkRefundDetailsDBHelper.SaveBulkRefundDetails(item);
                LogManager.LogException(ex.Message, ex);
            }
        }
        #endregion
        /// <summary>
        /// Collects log lines from validation, Execute and the worker task; they are written out
        /// once, after all workers finish.
        /// </summary>
        StringBuilder serviceLogs = new StringBuilder();
    }
}
