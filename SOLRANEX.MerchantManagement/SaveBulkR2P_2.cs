/*
 * Saves one bulk request-to-pay file in the background, sending one R2P request per pending detail
 * row through R2PService. ValidateRequest must run first: it checks that the caller owns the
 * master record and that its status allows saving, then loads the master and its detail rows into
 * properties that Execute reads. Execute marks the master Saving, stores it and puts it in the
 * shared cache, then starts an unawaited task. That task runs up to 20 workers, which drain a
 * shared queue, build each request with ComposeRequest and record each outcome with SendR2P. The
 * worker that sends the last counted row sets the final master status, and any worker exception
 * marks the master Failed.
 */
namespace SOLRANEX.MerchantManagement
{
    using Common.Constants;
    using Common.DbPropertyLayer;
    using Common.Exceptions;
    using Common.Message;
    using Common.Message.CubeMessages;
    using Common.Message.MerchantMessages;
    using Framework.Core;
    using Framework.Manager;
    using SOLRANEX.DBHelper;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Contains the transformation code needed to do execute the <see cref="SaveBulkR2P{T,R}"/> operation.
    /// </summary>
    /// <typeparam name="T">The type of the request object.</typeparam>
    /// <typeparam name="R">The type of the response object.</typeparam>
    public class SaveBulkR2P<T, R> : Framework.Core.TransformOperationBase<T, R>
     where T : Common.Message.MerchantMessages.SaveBulkR2PReq, new()
     where R : Common.Message.MerchantMessages.SaveBulkR2PRes, new()
    {
        /// <summary>
        /// Rows sent by all workers together, raised with Interlocked so that each count is
        /// returned to exactly one worker; the worker that gets totalItems does the final status
        /// update.
        /// </summary>
        private int CountSaved = 0;
        /// <summary>
        /// Trace text gathered across validation, Execute and the background task, and written once
        /// by LogManager after all workers finish.
        /// </summary>
        private StringBuilder serviceLogs = new StringBuilder();
        /// <summary>
        /// Static, so it serializes dequeues across every instance of this operation in the
        /// process, not only the workers of one file.
        /// </summary>
        private static System.Threading.Mutex mut = new System.Threading.Mutex();
        private static object _lock = new object();

        /// <summary>
        /// Gets or sets the Bulk R2P master.
        /// </summary>
        /// <value>The Bulk R2P Master .</value>
        private BulkR2PMaster BulkR2PMaster { get; set; }

        /// <summary>
        /// Gets or sets the current Merchant.
        /// </summary>
        /// <value>
        /// The current Merchant.
        /// </value>
        private Merchant currentMerchant { get; set; }

        /// <summary>
        /// Gets or sets the Bulk R2P Details list.
        /// </summary>
        /// <value>The Bulk R2P Details.</value>
        private List<BulkR2PDetails> BulkR2PDetailsList { get; set; }

        /// <summary>
        /// Implement this method if there is some kind of validation required before performing the operation.
        /// Validates the parameters (<paramref name="requestParameter"/>).
        /// </summary>
        /// <param name="requestParameter">The parameters of the operation.</param>
        protected override void ValidateRequest(T requestParameter)
        {
            serviceLogs.AppendLine(string.Format("--- Start ValidateRequest BulkMerchantMasterId:{0} - Date {1}", requestParameter.BulkR2PMasterId, DateTime.Now));
            // Zero and negative ids are rejected before any database lookup.
            if (requestParameter.BulkR2PMasterId <= 0)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }

            // Kept in a property because Execute changes its status and saves this same object,
            // both before and after the workers run.
            BulkR2PMaster = BulkR2PMasterDBHelper.GetBulkR2PMaster(requestParameter.BulkR2PMasterId);

            if (BulkR2PMaster == null)
            {
                throw new SOLRANEXSystemException("Bulk R2P Master File not Found");
            }

            // Only the user whose profile UserId matches the file's owner may save it.
            if (BulkR2PMaster != null && BulkR2PMaster.UserId != profile.UserId)
            {
                throw new SOLRANEXSystemException("User unAuthorized to save this bulk R2P file");
            }

            // Only Validated, PartiallySaved and ReSave files may be saved, so a partially saved
            // file can be resumed; a null status passes through without the exception.
            if (BulkR2PMaster != null && (BulkR2PMaster.Status != (int)BulkMerchantMasterStatus.Validated && BulkR2PMaster.Status != (int)BulkMerchantMasterStatus.PartiallySaved && BulkR2PMaster.Status != (int)BulkMerchantMasterStatus.ReSave))
            {
                if (BulkR2PMaster.Status != null)
                {
                    throw new SOLRANEXSystemException("This file is not enabled to save, Current status " + ((BulkMerchantMasterStatus)BulkR2PMaster.Status).ToString());
                }
            }

            if (BulkR2PMaster != null)
            {
                // Loads every detail row of the master; Execute filters them down to the pending
                // ones.
                BulkR2PDetailsList = BulkR2PDetailsDBHelper.GetBulkR2PDetails(0, BulkR2PMaster.Id);
            }

            serviceLogs.AppendLine(string.Format("--- End ValidateRequest BulkR2PMasterId:{0} - Date {1}", requestParameter.BulkR2PMasterId, DateTime.Now));
        }

        /// <summary>
        /// Implement this method to add the business logic of the operation.
        /// Executes the operation.
        /// </summary>
        /// <param name="requestParameter">The parameters of the operation.</param>
        /// <param name="responseParameter">The response parameters that the operation should populate.</param>
        protected override void Execute(T requestParameter, R responseParameter)
        {
            serviceLogs.AppendLine(string.Format("--- Start Execute BulkR2PMasterId:{0} - Date {1}", requestParameter.BulkR2PMasterId, DateTime.Now));

            try
            {
                // Saving is persisted before the workers start, because each worker checks the
                // cached master for this status before every item.
                this.BulkR2PMaster.Status = (int)BulkMerchantMasterStatus.Saving;
                this.BulkR2PMaster.UpdateDate = DateTime.Now;
                BulkR2PMasterDBHelper.SaveBulkR2PMaster(this.BulkR2PMaster);

                // Success is set before the background work runs, so it only reports that saving
                // has started.
                responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
                // Any cached entry with the same Id is replaced by this instance, so later status
                // changes made through this object are visible to the workers' cache lookups.
                if (!CacheManager.Instance.BulkR2PMasterList.Any(x => x.Id == this.BulkR2PMaster.Id))
                {
                    CacheManager.Instance.BulkR2PMasterList.Add(this.BulkR2PMaster);
                }
                else
                {
                    BulkR2PMaster bulkR2PMaster = CacheManager.Instance.BulkR2PMasterList.FirstOrDefault(x => x.Id == this.BulkR2PMaster.Id);
                    CacheManager.Instance.BulkR2PMasterList.Remove(bulkR2PMaster);
                    CacheManager.Instance.BulkR2PMasterList.Add(this.BulkR2PMaster);
                }

                // A value that does not parse as an integer throws here, inside the try, so the
                // catch below marks the master Failed and no task is started.
                string confValue = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.ThreadCountBulkR2PSave);

                int maxThreads = 0;
                if (!int.TryParse(confValue, out maxThreads))
                {
                    throw new SOLRANEXBusinessException("ThreadCountBulkMerchantSave configuration is not valid.");
                }

                // Not awaited: Execute returns while this task still runs, and the surrounding
                // catch only covers the steps taken before this call.
                Task.Run(() =>
                {
                    serviceLogs.AppendLine(string.Format("--- Start Task SaveBulkR2P BulkR2PMasterId:{0} - Date {1}", requestParameter.BulkR2PMasterId, DateTime.Now));

                    // Pending rows are those neither Sent nor Invalid, so a re-save retries failed
                    // and Processing rows; Reverse makes the queue hand them out last row first.
                    var lst = this.BulkR2PDetailsList.Where(x => x.RecordStatus != (int)BulkMerchantDetailsRecordStatus.Sent && x.RecordStatus != (int)BulkMerchantDetailsRecordStatus.Invalid).Reverse();
                    // Workers are capped at 20; a setting of 0 or less starts none, so no rows are
                    // sent and WaitAll returns at once.
                    maxThreads = maxThreads > 20 ? 20 : maxThreads; // Task limitation on TPS

                    // The queue is filled once from the pending rows, and totalItems fixes the
                    // count the finalizing worker must reach.
                    ConcurrentQueue<BulkR2PDetails> q = new ConcurrentQueue<BulkR2PDetails>(lst);
                    int totalItems = q.Count;

                    List<Task> tasks = new List<Task>();

                    for (int i = 0; i < maxThreads; i++)
                    {
                        // Staggers worker start times by 10 ms each.
                        System.Threading.Thread.Sleep(10);
                        tasks.Add(Task.Run(() =>
                        {
                            // The queue can empty between this check and the dequeue when another
                            // worker takes the last row, which is why the result of TryDequeue is
                            // checked.
                            while (!q.IsEmpty)
                            {
                                mut.WaitOne();
                                BulkR2PDetails item;
                                bool val = q.TryDequeue(out item);
                                mut.ReleaseMutex();

                                if (val)
                                {
                                    try
                                    {
                                        // The cached master is read again for every item, so a
                                        // status other than Saving, or its removal from the cache,
                                        // makes this worker stop at its next item.
                                        var master = CacheManager.Instance.BulkR2PMasterList.FirstOrDefault(x => x.Id == this.BulkR2PMaster.Id);
                                        if (master != null && master.Status == (int)BulkMerchantMasterStatus.Saving)
                                        {
                                            // Fetched for each item into a shared field that
                                            // ComposeRequest reads for the merchant id; a null
                                            // merchant skips the row without counting it.
                                            currentMerchant = MerchantDBHelper.GetMerchant((long)this.BulkR2PMaster.MerchantRefId, false);
                                            if (currentMerchant != null && lst.Any())
                                            {
                                                item.UpdateDate = DateTime.Now;
                                                // Processing is stored before sending, so a run cut
                                                // short leaves the row pending and the next save
                                                // picks it up again.
                                                item.RecordStatus = (int)BulkMerchantDetailsRecordStatus.Processing;
                                                BulkR2PDetailsDBHelper.SaveBulkR2PDetails(item);

                                                R2PReq req = new R2PReq()
                                                {
                                                    SessionId = requestParameter.SessionId,
                                                    AuditLogSessionId = requestParameter.AuditLogSessionId,
                                                };
                                                ComposeRequest(req, item);
                                                SendR2P(req, item);
                                                // Example: with 5 pending rows, only the worker
                                                // whose increment returns 5 finalizes, and only if
                                                // the master is not Stopped.
                                                if (Interlocked.Increment(ref CountSaved) == totalItems && master.Status != (int)BulkMerchantMasterStatus.Stopped)
                                                {
                                                    // Rows are reloaded from the database so the final
                                                    // status covers every row of the file. If any row is
                                                    // still neither Sent nor Invalid, the file becomes
                                                    // PartiallySaved; otherwise it becomes Saved.
                                                    this.BulkR2PDetailsList = BulkR2PDetailsDBHelper.GetBulkR2PDetails(0, this.BulkR2PMaster.Id);
                                                    this.BulkR2PMaster.Status = this.BulkR2PDetailsList.Any(x => x.RecordStatus != (int)BulkMerchantDetailsRecordStatus.Sent && x.RecordStatus != (int)BulkMerchantDetailsRecordStatus.Invalid) 
                                                        ? (int)BulkMerchantMasterStatus.PartiallySaved : (int)BulkMerchantMasterStatus.Saved;
                                                    this.BulkR2PMaster.UpdateDate = DateTime.Now;
                                                    BulkR2PMasterDBHelper.SaveBulkR2PMaster(this.BulkR2PMaster);

                                                    // Removing the master from the cache makes any
                                                    // worker still running stop at its next item.
                                                    if (CacheManager.Instance.BulkR2PMasterList.Any(x => x.Id == this.BulkR2PMaster.Id))
                                                    {
                                                        BulkR2PMaster bulkR2PMaster = CacheManager.Instance.BulkR2PMasterList.FirstOrDefault(x => x.Id == this.BulkR2PMaster.Id);

                                                        CacheManager.Instance.BulkR2PMasterList.Remove(bulkR2PMaster);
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
                                        // An error on any item fails the whole file and removes it
                                        // from the cache, which stops every other worker at its
                                        // next item.
                                        this.BulkR2PMaster.Status = (int)BulkMerchantMasterStatus.Failed;
                                        this.BulkR2PMaster.UpdateDate = DateTime.Now;
                                        BulkR2PMasterDBHelper.SaveBulkR2PMaster(this.BulkR2PMaster);

                                        if (CacheManager.Instance.BulkR2PMasterList.Any(x => x.Id == this.BulkR2PMaster.Id))
                                        {
                                            BulkR2PMaster bulkR2PMaster = CacheManager.Instance.BulkR2PMasterList.FirstOrDefault(x => x.Id == this.BulkR2PMaster.Id);
                                            CacheManager.Instance.BulkR2PMasterList.Remove(bulkR2PMaster);
                                        }

                                        LogManager.LogException(ex.Message, ex);
                                    }
                                }
                            }
                        }));
                    }

                    // Blocks only the background task, so the trace is logged once, after all
                    // workers end.
                    Task.WaitAll(tasks.ToArray());

                    serviceLogs.AppendLine(string.Format("--- End Task SaveBulkR2P BulkR2PMasterId:{0} - Date {1}", requestParameter.BulkR2PMasterId, DateTime.Now));

                    serviceLogs.AppendLine(string.Format("--- End Execute BulkR2PMasterId:{0} - Date {1}", requestParameter.BulkR2PMasterId, DateTime.Now));
                    LogManager.LogMessage(serviceLogs, "SaveBulkR2P");
                });
            }
            catch (Exception ex)
            {
                this.BulkR2PMaster.Status = (int)BulkMerchantMasterStatus.Failed;
                this.BulkR2PMaster.UpdateDate = DateTime.Now;
                BulkR2PMasterDBHelper.SaveBulkR2PMaster(this.BulkR2PMaster);

                LogManager.LogException(ex.Message, ex);
            }
        }

        private void ComposeRequest(R2PReq req, BulkR2PDetails item)
        {
            // The "0" format writes the merchant id with no decimal places; currentMerchant must
            // already have been loaded by the worker.
            req.MerchantId = this.currentMerchant.MerchantId.ToString("0");
            req.TerminalId = item.TerminalLabel;
            req.MobileNumber = item.ReceiverId;
            decimal amount = 0;
            // A value that cannot be parsed leaves the amount at 0, because TryParse sets its
            // output to zero on failure.
            decimal.TryParse(item.TransactionAmount, out amount);
            req.Amount = amount;
            bool tipsEnabled = false;
            // Only "true" or "false" (in any case) parse; any other text counts as false, which
            // leads to the fee branch below.
            bool.TryParse(item.TipsEnabled, out tipsEnabled);
            req.Tip = tipsEnabled;
            // Convenience fees are copied only when tips are off; with tips on, both fee fields
            // keep the request's default values.
            if (!tipsEnabled)
            {
                decimal fixedConvenienceFees = 0;
                decimal.TryParse(item.FixedConvenienceFees, out fixedConvenienceFees);
                decimal percentageConvenienceFees = 0;
                decimal.TryParse(item.PercentageConvenienceFees, out percentageConvenienceFees);
                req.ConvenienceFeeFixed = fixedConvenienceFees;
                req.ConvenienceFeePercentage = percentageConvenienceFees;
            }

            req.BillNumber = item.BillNumber;
            req.ConsumerMobileNumber = item.MobileNumber;
            req.LoyaltyNumber = item.LoyaltyNumber;
            req.CustomerLabel = item.CustomerLabel;
            req.PurposeOfTransaction = item.PurposeOfTransaction;
            req.TransactionReference = item.TransactionReference;
        }

        private void SendR2P(R2PReq req, BulkR2PDetails item)
        {
            try
            {
                // On success, the service's TxnId is kept as the row's QROrderId; on failure, the
                // service message is stored on the row.
                R2PRes response = new R2PService().ExecuteOperation(req);
                if (response.Success == Framework.Definitions.SuccessEnum.Success)
                {
                    item.RecordStatus = (int)BulkMerchantDetailsRecordStatus.Sent;
                    item.QROrderId = response.TxnId;
                    item.InsertionMessage = "Sent";
                }
                else
                {
                    item.RecordStatus = (int)BulkMerchantDetailsRecordStatus.SavingFailed;
                    item.InsertionMessage = response.Message;
                }

                item.UpdateDate = DateTime.Now;
                BulkR2PDetailsDBHelper.SaveBulkR2PDetails(item);
            }
            catch (Exception ex)
            {
                // A thrown call marks the row SavingFailed with a fixed message. Its UpdateDate
                // stays at the value set before sending.
                item.InsertionMessage = "Can't connect to send R2P.";
                item.RecordStatus = (int)BulkMerchantDetailsRecordStatus.SavingFailed;

                BulkR2PDetailsDBHelper.SaveBulkR2PDetails(item);

                LogManager.LogException(ex.Message, ex);
            }
        }
    }
}
