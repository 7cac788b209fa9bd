/*
 * Saves the pending merchant rows of an uploaded bulk merchant file in the background by turning
 * each row into a SaveMerchantReq and running the SaveMerchant operation on it. ValidateRequest
 * must run first: it loads the master record, checks that the caller owns it and that its status
 * allows saving, and loads the detail rows. Execute marks the master StartSave, puts it in the
 * shared cache list, then returns while a background task drains a queue of detail rows, calling
 * ComposeRequest and SaveMerchant for each. Each row's outcome is written back to its detail
 * record. When the queue empties, the master gets a final status and leaves the cache; a cached
 * status other than StartSave stops the loop early.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.MerchantMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Definitions.Transform;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.Security;

namespace SOLRANEX.MerchantManagement
{
    /// <summary>
    /// Use SaveBulkMerchant operation to save the merchants of a bulk merchant file in the background.
    /// </summary>
    public class SaveBulkMerchant<T,R> : TransformOperationBase<T,R>
      where T : SaveBulkMerchantReq, new()
      where R : SaveBulkMerchantRes, new()
    {
        /// <summary>
        /// Collects progress lines from ValidateRequest, Execute and the background task. It is
        /// handed to LogManager.LogMessage only when the background task ends, either on the
        /// empty-list path or after all workers finish.
        /// </summary>
        StringBuilder serviceLogs = new StringBuilder();

        //to hold merchant master
        private BulkMerchantMaster BulkMerchantMaster { get; set; }

        /// <summary>
        /// Detail rows loaded during ValidateRequest. Before queueing them, the background task
        /// narrows this list to rows whose RecordStatus is 2 and reverses their order.
        /// </summary>
        private List<BulkMerchantDetails> BulkMerchantDetailsList { get; set; }

        /// <summary>
        /// Static, so every instance of this operation shares one mutex. The worker loop holds it
        /// only around TryDequeue.
        /// </summary>
        private static Mutex mut = new Mutex();

        private static readonly object objmVisaSave = new object();

        private static object _lock = new object();

        /// <summary>
        /// Number of rows that SaveMerchant reported as saved in this run, starting at 0 for each
        /// instance. It decides Finished versus CompletedWithErrors on the empty-list path and
        /// after a ComposeRequest failure on the last queued row.
        /// </summary>
        int CountSaved;

        /// <summary>
        /// To validate request parameters.
        /// </summary>
        /// <param name="requestParameter">Request parameter.</param>
        protected override void ValidateRequest(T requestParameter)
        {
            serviceLogs.AppendLine($"--- Start ValidateRequest BulkMerchantMasterId:{requestParameter.BulkMerchantMasterId} - Date {DateTime.Now}");

            // An id of zero or below is rejected before any database read.
            if (requestParameter.BulkMerchantMasterId <= 0)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }

            // Loads the master by id. A missing record stops the request here, so Execute can
            // assume BulkMerchantMaster is set.
            BulkMerchantMaster = BulkMerchantMasterDBHelper.GetBulkMerchantMaster(requestParameter.BulkMerchantMasterId);

            if (BulkMerchantMaster == null)
            {
                throw new SOLRANEXSystemException("Bulk Merchant Master File not Found");
            }

            // Only the user who owns the master record, compared against profile.UserId from the
            // base operation, may save it.
            if (BulkMerchantMaster != null && BulkMerchantMaster.UserId != profile.UserId)
            {
                throw new SOLRANEXSystemException("User unAuthorized to save this bulk merchant file");
            }

            // A null Status passes this check. Any set status other than ExcelFileCreated or
            // ExcelFileUploaded is rejected, and its enum name goes into the message.
            if (BulkMerchantMaster != null && BulkMerchantMaster.Status.HasValue && (BulkMerchantMaster.Status != (int?)Common.Constants.BulkMerchantMasterStatus.ExcelFileCreated &&
                                               BulkMerchantMaster.Status != (int?)Common.Constants.BulkMerchantMasterStatus.ExcelFileUploaded))
            {
                throw new SOLRANEXSystemException("This file is not enabled to save, Current status " + ((BulkMerchantMasterStatus)BulkMerchantMaster.Status.Value).ToString());
            }

            //to get merchants in chunk
            if (BulkMerchantMaster != null)
            {
                // Loads all detail rows of the master now, so the background task works from this
                // snapshot. Filtering to pending rows happens later, inside the task.
                BulkMerchantDetailsList = BulkMerchantDetailsDBHelper.GetBulkMerchantDetails(0, BulkMerchantMaster.Id);
            }

            serviceLogs.AppendLine($"--- End ValidateRequest BulkMerchantMasterId:{requestParameter.BulkMerchantMasterId} - Date {DateTime.Now}");
        }

        /// <summary>
        /// To Execute Operation.
        /// </summary>
        /// <param name="requestParameter">Request parameter.</param>
        /// <param name="responseParameter">response parameter.</param>
        protected override void Execute(T requestParameter, R responseParameter)
        {
            serviceLogs.AppendLine($"--- Start Execute BulkMerchantMasterId:{requestParameter.BulkMerchantMasterId} - Date {DateTime.Now}");

            // Marks the master StartSave and persists it before any row is processed. The worker
            // loop keeps going only while the cached master still has this status.
            BulkMerchantMaster.Status = (int?)Common.Constants.BulkMerchantMasterStatus.StartSave;
            BulkMerchantMaster.UpdateDate = DateTime.Now;

            // Save bulk merchant master
            BulkMerchantMasterDBHelper.SaveBulkMerchantMaster(BulkMerchantMaster);

            // Success is reported as soon as saving has started. Per-row outcomes are written to
            // the database later by the background task and are not part of this response.
            responseParameter.Success = SuccessEnum.Success;

            // Puts this exact BulkMerchantMaster instance into the shared cache list, replacing
            // any entry with the same Id. The status the workers read from the cache is therefore
            // the one set on this object.
            if (!CacheManager.Instance.BulkMerchantMasterList.Any(x => x.Id == BulkMerchantMaster.Id))
            {
                CacheManager.Instance.BulkMerchantMasterList.Add(BulkMerchantMaster);
            }
            else
            {
                var getBulkMerchantMasterCache = CacheManager.Instance.BulkMerchantMasterList.FirstOrDefault(x => x.Id == BulkMerchantMaster.Id);
                CacheManager.Instance.BulkMerchantMasterList.Remove(getBulkMerchantMasterCache);
                CacheManager.Instance.BulkMerchantMasterList.Add(BulkMerchantMaster);
            }

            // The worker count comes from configuration. A value that does not parse as an integer
            // throws here, after the master has already been saved as StartSave and cached.
            var threadCount = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.ThreadCountBulkMerchantSave);

            int maxThreads = 0;

            if (!int.TryParse(threadCount, out maxThreads))
            {
                throw new SOLRANEXBusinessException("ThreadCountBulkMerchantSave configuration is not valid.");
            }

            // The task is started without being awaited, so Execute returns while rows are still
            // being saved. Nothing that happens inside it reaches the caller's response.
            Task.Run(() =>
            {
                serviceLogs.AppendLine($"--- Start Task SaveBulkMerchant BulkMerchantMasterId:{requestParameter.BulkMerchantMasterId} - Date {DateTime.Now}");

                if (BulkMerchantDetailsList != null)
                {
                    // Keeps only rows with RecordStatus 2 and reverses them. The queue is
                    // therefore filled from the last such row to the first, in the order
                    // GetBulkMerchantDetails returned them.
                    BulkMerchantDetailsList = BulkMerchantDetailsList.Where(x => x.RecordStatus == 2).Reverse().ToList();
                }

                // With no pending rows, the master is closed at once. CountSaved is still 0 here,
                // so the status is Finished only when MerchantCount is 0. For example, a
                // MerchantCount of 5 gives CompletedWithErrors.
                if (BulkMerchantDetailsList == null || !BulkMerchantDetailsList.Any())
                {
                    BulkMerchantMaster.Status = CountSaved == BulkMerchantMaster.MerchantCount ? (int)Common.Constants.BulkMerchantMasterStatus.Finished : (int)Common.Constants.BulkMerchantMasterStatus.CompletedWithErrors;
                    BulkMerchantMaster.UpdateDate = DateTime.Now;

                    // Save bulk merchant master
                    BulkMerchantMasterDBHelper.SaveBulkMerchantMaster(BulkMerchantMaster);

                    //to remove merchant master id from queue
                    var getBulkMerchantEmpty = CacheManager.Instance.BulkMerchantMasterList.FirstOrDefault(x => x.Id == BulkMerchantMaster.Id);
                    // Drops the master from the shared cache list. Every path below that sets a
                    // final status does the same.
                    if (getBulkMerchantEmpty != null)
                    {
                        CacheManager.Instance.BulkMerchantMasterList.Remove(getBulkMerchantEmpty);
                    }

                    // Writes the collected log before returning, because the log write at the end
                    // of the task is skipped on this path.
                    LogManager.LogMessage(serviceLogs, "SaveBulkMerchant");
                    return;
                }

                // Caps the worker count at 1, so a configured 4 becomes 1. A value of 0 or below
                // stays as is and starts no worker, leaving the master at StartSave and the queue
                // untouched.
                maxThreads = maxThreads > 1 ? 1 : maxThreads;
                // The queue is filled from the filtered rows in their reversed order. Workers pull
                // from it until it is empty.
                ConcurrentQueue<BulkMerchantDetails> q = new ConcurrentQueue<BulkMerchantDetails>(BulkMerchantDetailsList);

                List<Task> tasks = new List<Task>();

                for (int i = 0; i < maxThreads; i++)
                {
                    // Waits 10 ms before creating each worker task, so the workers start
                    // staggered.
                    Thread.Sleep(10);
                    tasks.Add(Task.Run(() =>
                    {
                        // Loops while the queue reports items. TryDequeue can still come back
                        // empty, and the check flag below then simply loops again.
                        while (!q.IsEmpty)
                        {
                            mut.WaitOne();
                            bool check = q.TryDequeue(out BulkMerchantDetails item);
                            mut.ReleaseMutex();
                            if (check)
                            {
                                try
                                {

                                    // Reads the master's cache entry before each row. If the entry
                                    // is gone or its status is no longer StartSave, the else
                                    // branch breaks out and the remaining queued rows keep their
                                    // current status.
                                    var getBulkMerchantMasterCache = CacheManager.Instance.BulkMerchantMasterList.FirstOrDefault(x => x.Id == BulkMerchantMaster.Id);
                                    if (getBulkMerchantMasterCache != null && getBulkMerchantMasterCache.Status == (int)BulkMerchantMasterStatus.StartSave)
                                    {

                                        // Marks the row UnderProcessing in the database before
                                        // composing, so its state is stored while the merchant is
                                        // built and saved.
                                        item.UpdateDate = DateTime.Now;
                                        item.RecordStatus = (int)Common.Constants.BulkMerchantDetailsStatus.UnderProcessing;
                                        BulkMerchantDetailsDBHelper.SaveBulkMerchantDetails(item);

                                        // Creates a new SaveMerchant operation for each row,
                                        // flagged as a background task. The request carries the
                                        // session and audit session ids of the original bulk
                                        // request.
                                        SaveMerchant saveMerchant = new SaveMerchant
                                        {
                                            IsBackgroundTask = true
                                        };
                                        var req = new SaveMerchantReq
                                        {
                                            SessionId = requestParameter.SessionId,
                                            AuditLogSessionId = requestParameter.AuditLogSessionId
                                        };

                                        // Bank configuration is looked up for each row by the
                                        // master's BankId. ComposeRequest uses it for the MiGS and
                                        // MPGS host lookups.
                                        var bankConfiguration = CacheManager.Instance.GetBankConfiguration(BulkMerchantMaster.BankId);

                                        try
                                        {
                                            // Any exception while building the request lands in
                                            // the catch below and fails only this row. Examples
                                            // are an unknown country, a non-numeric field or a
                                            // missing host master.
                                            ComposeRequest(req, item, requestParameter, bankConfiguration);
                                        }
                                        catch (Exception ex)
                                        {
                                            // The exception message is stored as the row's
                                            // InsertionMessage and the row is saved as SaveFailed.
                                            // SaveMerchant is not called for it.
                                            item.UpdateDate = DateTime.Now;
                                            item.RecordStatus = (int)Common.Constants.BulkMerchantDetailsStatus.SaveFailed;
                                            item.InsertionMessage = ex.Message;
                                            BulkMerchantDetailsDBHelper.SaveBulkMerchantDetails(item);

                                            // If this failed row was the last one queued and the
                                            // admin has not suspended the master, the final master
                                            // status is worked out here. This is needed because
                                            // the continue below skips the block that follows
                                            // SaveMerchant.
                                            if (q.Count == 0 && getBulkMerchantMasterCache.Status != (int)BulkMerchantMasterStatus.SuspendedByAdmin)
                                            {
                                                var list = BulkMerchantDetailsDBHelper.GetBulkMerchantDetails(0, BulkMerchantMaster.Id);

                                                if (list.Any())
                                                {
                                                    // If the SaveFailed rows reloaded from the database
                                                    // number exactly MerchantCount, the master becomes
                                                    // SaveFailed. Otherwise CountSaved decides: with
                                                    // MerchantCount 10, a CountSaved of 10 gives
                                                    // Finished and 9 gives CompletedWithErrors.
                                                    if (list.Count(x => x.RecordStatus == (int)Common.Constants.BulkMerchantDetailsStatus.SaveFailed) == BulkMerchantMaster.MerchantCount)
                                                    {
                                                        BulkMerchantMaster.Status = (int)Common.Constants.BulkMerchantMasterStatus.SaveFailed;
                                                    }
                                                    else
                                                    {
                                                        BulkMerchantMaster.Status = CountSaved == BulkMerchantMaster.MerchantCount ? (int)Common.Constants.BulkMerchantMasterStatus.Finished : (int)Common.Constants.BulkMerchantMasterStatus.CompletedWithErrors;
                                                    }
                                                }
                                                else
                                                {
                                                    BulkMerchantMaster.Status = CountSaved == BulkMerchantMaster.MerchantCount ? (int)Common.Constants.BulkMerchantMasterStatus.Finished : (int)Common.Constants.BulkMerchantMasterStatus.CompletedWithErrors;
                                                }

                                                BulkMerchantMaster.UpdateDate = DateTime.Now;

                                                // Save bulk merchant master
                                                BulkMerchantMasterDBHelper.SaveBulkMerchantMaster(BulkMerchantMaster);

                                                //to remove merchant master id from queue
                                                if (CacheManager.Instance.BulkMerchantMasterList.Any(x => x.Id == BulkMerchantMaster.Id))
                                                {
                                                    var getBulkMerchant = CacheManager.Instance.BulkMerchantMasterList.FirstOrDefault(x => x.Id == BulkMerchantMaster.Id);
                                                    CacheManager.Instance.BulkMerchantMasterList.Remove(getBulkMerchant);
                                                }
                                            }

                                            // Moves on to the next queued row without calling
                                            // SaveMerchant.
                                            continue;
                                        }
                                        // Runs the save and records the row's outcome. Exceptions
                                        // thrown by the save call are caught inside SaveMerchant
                                        // and do not reach the outer catch.
                                        SaveMerchant(saveMerchant, req, item);

                                        // After the last queued row, unless the master was
                                        // suspended by an admin, the final status is computed from
                                        // the rows as stored in the database rather than from
                                        // CountSaved.
                                        if (q.Count == 0 && getBulkMerchantMasterCache.Status != (int)BulkMerchantMasterStatus.SuspendedByAdmin)
                                        {
                                            var list = BulkMerchantDetailsDBHelper.GetBulkMerchantDetails(0, BulkMerchantMaster.Id);

                                            if (list.Any())
                                            {
                                                // If every row is SaveFailed, the master becomes
                                                // SaveFailed. Otherwise it is Finished only when the
                                                // SaveSuccess rows equal MerchantCount. Example:
                                                // MerchantCount 10 with 7 SaveSuccess and 3
                                                // SaveFailed rows gives CompletedWithErrors.
                                                if (list.Count(x => x.RecordStatus == (int)Common.Constants.BulkMerchantDetailsStatus.SaveFailed) == BulkMerchantMaster.MerchantCount)
                                                {
                                                    BulkMerchantMaster.Status = (int)Common.Constants.BulkMerchantMasterStatus.SaveFailed;
                                                }
                                                else
                                                {
                                                    var successCount = list.Count(x => x.RecordStatus == (int)Common.Constants.BulkMerchantDetailsStatus.SaveSuccess);
                                                    BulkMerchantMaster.Status = successCount == BulkMerchantMaster.MerchantCount ? (int)Common.Constants.BulkMerchantMasterStatus.Finished : (int)Common.Constants.BulkMerchantMasterStatus.CompletedWithErrors;
                                                }
                                            }
                                            else
                                            {
                                                // With no rows reloaded, the success count is 0, so
                                                // this gives Finished only when MerchantCount is 0.
                                                BulkMerchantMaster.Status = list.Count(x => x.RecordStatus == (int)Common.Constants.BulkMerchantDetailsStatus.SaveSuccess) == BulkMerchantMaster.MerchantCount ? (int)Common.Constants.BulkMerchantMasterStatus.Finished : (int)Common.Constants.BulkMerchantMasterStatus.CompletedWithErrors;
                                            }
                                            BulkMerchantMaster.UpdateDate = DateTime.Now;

                                            // Save bulk merchant master
                                            BulkMerchantMasterDBHelper.SaveBulkMerchantMaster(BulkMerchantMaster);

                                            //to remove merchant master id from queue
                                            if (CacheManager.Instance.BulkMerchantMasterList.Any(x => x.Id == BulkMerchantMaster.Id))
                                            {
                                                var getBulkMerchant = CacheManager.Instance.BulkMerchantMasterList.FirstOrDefault(x => x.Id == BulkMerchantMaster.Id);
                                                CacheManager.Instance.BulkMerchantMasterList.Remove(getBulkMerchant);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Stops this worker when the cached master is missing or
                                        // not at StartSave. Rows still queued keep the status they
                                        // already had.
                                        break;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Any other exception while handling a row marks the whole
                                    // master Faild, saves it, removes it from the cache and logs
                                    // the exception. The loop then continues, but the next row
                                    // finds no cache entry and the worker breaks.
                                    BulkMerchantMaster.Status = (int)Common.Constants.BulkMerchantMasterStatus.Faild;
                                    BulkMerchantMaster.UpdateDate = DateTime.Now;

                                    // Save bulk merchant master
                                    BulkMerchantMasterDBHelper.SaveBulkMerchantMaster(BulkMerchantMaster);

                                    //to remove merchant master id from queue
                                    if (CacheManager.Instance.BulkMerchantMasterList.Any(x => x.Id == BulkMerchantMaster.Id))
                                    {
                                        var getBulkMerchant = CacheManager.Instance.BulkMerchantMasterList.FirstOrDefault(x => x.Id == BulkMerchantMaster.Id);
                                        CacheManager.Instance.BulkMerchantMasterList.Remove(getBulkMerchant);
                                    }

                                    //Log exception
                                    LogManager.LogException(ex);
                                }
                            }
                        }
                    }));
                }

                // Blocks the background task until every worker ends. The closing log lines and
                // the log write happen only after all rows are handled or the worker has stopped.
                Task.WaitAll(tasks.ToArray());

                serviceLogs.AppendLine($"--- End Task SaveBulkMerchant BulkMerchantMasterId:{requestParameter.BulkMerchantMasterId} - Date {DateTime.Now}");
                serviceLogs.AppendLine($"--- End Execute BulkMerchantMasterId:{requestParameter.BulkMerchantMasterId} - Date {DateTime.Now}");
                LogManager.LogMessage(serviceLogs, "SaveBulkMerchant");

            });
        }

        /// <summary>
        /// Executes SaveMerchant for one composed request and writes the outcome to the detail row.
        /// On success it stores the approval pipeline id or a saved message, the wallet
        /// registration text and SaveSuccess, and adds one to CountSaved. A failed or null
        /// response, or any thrown exception, stores SaveFailed with a message.
        /// </summary>
        private void SaveMerchant(SaveMerchant saveMerchant, SaveMerchantReq req, BulkMerchantDetails item)
        {
            try
            {
                SaveMerchantRes res = saveMerchant.ExecuteOperation(req);
                if (res != null && res.Success == SuccessEnum.Success)
                {
                    // A positive PipelineId is also kept as the row's ApprovalId. A value of 0 or
                    // below records no approval id.
                    if (res.PipelineId > 0)
                    {
                        item.InsertionMessage = "Approval Pipeline Id: " + res.PipelineId.ToString();
                        item.ApprovalId = res.PipelineId;
                    }
                    else
                    {
                        item.InsertionMessage = "Saved Successfully.";
                    }

                    // WalletRegistered from the response becomes one of two fixed texts on the
                    // row.
                    item.TahweelRegisteration = res.WalletRegistered ? "Registerd Successfully" : "Not Registered";
                    item.RecordStatus = (int)Common.Constants.BulkMerchantDetailsStatus.SaveSuccess;
                    CountSaved++;
                }
                else
                {
                    if (res != null)
                    {
                        // Joins all error texts with "." after the error ticket. If Errors is
                        // null, this line throws and the catch below records the connection
                        // message instead.
                        item.InsertionMessage = "Error Ticket Id: " + res.ErrorTicket + " Errors: " + String.Join(".", res.Errors.ToArray());
                    }
                    else
                    {
                        item.InsertionMessage = "Can't connect to save merchant service.";
                    }
                    item.RecordStatus = (int)Common.Constants.BulkMerchantDetailsStatus.SaveFailed;
                }

                item.UpdateDate = DateTime.Now;
                BulkMerchantDetailsDBHelper.SaveBulkMerchantDetails(item);
            }
            catch (Exception)
            {
                // Any exception in the try ends here and records SaveFailed with the connection
                // message. This includes an exception from saving the row itself.
                item.InsertionMessage = "Can't connect to save merchant service.";
                item.RecordStatus = (int)Common.Constants.BulkMerchantDetailsStatus.SaveFailed;
                // update bulk merchant details status to save failed
                BulkMerchantDetailsDBHelper.SaveBulkMerchantDetails(item);
            }


        }


        /// <summary>
        /// Builds a complete SaveMerchantReq from one detail row whose fields are all strings. It
        /// parses flags to bool, converts numbers, encrypts credentials and assembles the MDR rows.
        /// It also calls GetNewMerchantId, which runs before several steps that can still throw.
        /// Any exception here is caught by the caller and fails only the row.
        /// </summary>
        private void ComposeRequest(SaveMerchantReq req, BulkMerchantDetails item, T requestParamter, BankConfiguration bankConfiguration)
        {
            // Boolean.TryParse accepts only "true" or "false" in any letter case, with surrounding
            // white space allowed. Anything else, including null, empty or "1", gives false.
            Boolean.TryParse(item.SDKEnabled, out bool sDKEnabled);
            Boolean.TryParse(item.MerchantAppEnabled, out bool merchantAppEnabled);

            Boolean.TryParse(item.IsTahweelSuspend, out bool isTahweelSuspend);
            Boolean.TryParse(item.IsTahweel, out bool isTahweel);
            Boolean.TryParse(item.IsmVisa, out bool isMVisa);
            Boolean.TryParse(item.IsNPG, out bool isNPG);
            Boolean.TryParse(item.IsVpos, out bool isVpos);
            Boolean.TryParse(item.IsPaylink, out bool isPaylink);
            Boolean.TryParse(item.IsInvoiceCloud, out bool isInvoiceCloud);
            Boolean.TryParse(item.IsMeeza, out bool isMeeza);
            Boolean.TryParse(item.IsMeezaSingleMessage, out bool isMeezaSingleMessage);
            Boolean.TryParse(item.MiGSIsAuthCapture, out bool isMiGSAuthCapture);
            Boolean.TryParse(item.MPGSIsAuthCapture, out bool isMPGSAuthCapture);
            Boolean.TryParse(item.MPGSIsAuthCaptureSingleMessage, out bool isMPGSAuthCaptureSingleMessage);
            Boolean.TryParse(item.IsEnforce3DS, out bool isEnforce3DS);
            // Settlement account type "4" is the only value that makes the merchant SVA. The
            // values "1" to "3" are mapped further below.
            bool isSVA = item.SettlementAccType == "4" ? true : false;
            Boolean.TryParse(item.IsMiGS, out bool isMiGS);
            Boolean.TryParse(item.IsMPGS, out bool isMPGS);
            Boolean.TryParse(item.IsmVisaSuspend, out bool isMVisaSuspend);
            Boolean.TryParse(item.IsMDR, out bool isMDR);
            Boolean.TryParse(item.IsAggregator, out bool isAggregator);
            Boolean.TryParse(item.UserCanRefund, out bool userCanRefund);
            Boolean.TryParse(item.CloudNotification, out bool cloudNotification);
            Boolean.TryParse(item.IsSetmVisaBin, out bool isSetmVisaBin);
            Boolean.TryParse(item.IsBulkR2P, out bool isBulkR2P);
            Boolean.TryParse(item.EnableTermsAndConditions, out bool enableTermsAndConditions);
            // MerchantStatus is read as a bool and becomes IsTerminalsActive on the merchant.
            Boolean.TryParse(item.MerchantStatus, out bool activeTerminals);
            Boolean.TryParse(item.IsSettledByAggregator, out bool isSettledByAggregator);

            //set request componenets
            req.CurrentUserId = BulkMerchantMaster.UserId;
            req.SessionId = requestParamter.SessionId;
            req.MerchantMDRListData = new List<MerchantMDR>();

            // Looks up the country by the row's CountryId. An unknown id makes FirstOrDefault
            // return null, the PhoneCode access throws, and the row fails. Removing every "+" from
            // the mobile lets the prefix rules below compare digits only.
            var phoneCode = CacheManager.Instance.CountryList.FirstOrDefault(x => x.Id == Convert.ToInt64(item.CountryId)).PhoneCode;
            item.ContactPersonMobile = item.ContactPersonMobile.Replace("+", string.Empty);

            // ContactPersonPhone is chosen in this order: a mobile starting with the country phone
            // code gets a leading "+"; one starting with "9" gets "+218"; one starting with "0" is
            // kept; any other gets a leading "0". Example with phone code "44": "447700" gives
            // "+447700", "912345" gives "+218912345", and "712" gives "0712". IsTahweel and
            // IsmVisa are true only when their flag is set and their suspend flag is not. The
            // auth-capture and single-message flags also need their parent flag.
            req.Merchant = new Merchant
            {
                IsTerminalsActive = activeTerminals,
                MerchantName = item.MerchantName,
                CategoryCodeId = Convert.ToInt32(item.MCC),
                CountryId = Convert.ToInt64(item.CountryId),
                StateId = Convert.ToInt64(item.CityId),
                Address1 = item.Address,
                ContactPersonPhone = (item.ContactPersonMobile.StartsWith(phoneCode)) ? "+" + item.ContactPersonMobile : (item.ContactPersonMobile.StartsWith("9")) ? "+218" + item.ContactPersonMobile : (item.ContactPersonMobile.StartsWith("0")) ? item.ContactPersonMobile : "0" + item.ContactPersonMobile,

                 IsTahweel = isTahweelSuspend && isTahweel ? false : isTahweel,
                IsmVisa = isMVisaSuspend && isMVisa ? false : isMVisa,
                IsPayLink = isPaylink,
                IsNPG = isNPG,
                VPOSEnabled = isVpos,
                IsInvoiceCloud = isInvoiceCloud,
                IsMeeza = isMeeza,
                IsSingleMessageForMeeza = isMeeza && isMeezaSingleMessage,
                IsAuthCapture =  isMiGS && isMiGSAuthCapture,
                IsAuthCaptureMPGS = isMPGS && isMPGSAuthCapture,
                IsAuthCaptureOneShotMPGS = isMPGS && isMPGSAuthCapture && isMPGSAuthCaptureSingleMessage,
                Enforce3DSecure = isEnforce3DS,
                IsSVAAccount = isSVA,
                BankId = BulkMerchantMaster.BankId,
                CreationDate = DateTime.Now,
                NotifySecretKey = string.Empty,
                AcquirerId = item.AcquirerId,
                IsDeleted = false,
                IsPayMobEnabled = false,
                MerchantSecureKey = string.Empty,
                IsMIGS = isMiGS,
                IsMPGS = isMPGS,
                IsAggregator = isAggregator,
                IsSettledByAggregator = isSettledByAggregator,
                CanRefund = userCanRefund,
                NotifyURL = cloudNotification ? item.NotificationURL : null,
                IsSetmVisaBinRange = isSetmVisaBin,
                IsR2PBulk = isBulkR2P,
                BulkMerchantMasterId = item.BulkMerchantMasterId,
                TermsAndConditionsEnabled = enableTermsAndConditions,
                TermsAndConditions = enableTermsAndConditions ? RC5DataEncryption.EncryptData(GenericConstants.DefaultMerchantTermsAndConditions) : string.Empty,
                IsMerchantApp = merchantAppEnabled,
                IsMobileSDK = sDKEnabled
            };

            // Both exceptional-MDR lists start empty. They stay empty unless the row names a
            // positive MDR exception template id.
            req.MerchantMDRExceptional = new List<MerchantMDRExceptionalVM>();
            req.MerchantMDRExpTemplate = new List<MerchantMDRExpTemplate>();

            // A template id that is blank, non-numeric, or 0 or below skips the exceptional MDR
            // setup entirely.
            if (!string.IsNullOrWhiteSpace(item.MDRExceptionTemplateId) && int.TryParse(item.MDRExceptionTemplateId, out int mdrExceptionTemplateId) && mdrExceptionTemplateId > 0)
            {
                req.Merchant.IsMDRExp = true;
                req.Merchant.BankMDRTemplateId = mdrExceptionTemplateId;
                // Negative ids link each copied template to its exceptional rows before any
                // database id exists. The first template gets -1, the second -2, and each
                // exceptional row copied under a template carries that template's id in
                // MerchantMDRExpTemplateId. Example: templates A and B get -1 and -2, and B's
                // exceptional rows point at -2.
                var MinusCounter = 0;
                // Loads the bank template, its MDR templates and the bank's exceptional rows for
                // the same template id and bank. bankTemplate supplies TerminalTypeId for every
                // copied entry, so a null bankTemplate throws as soon as any MDR template is
                // copied.
                var bankTemplate = BankMDRTemplateDBHelper.GetBankMDRTemplate(mdrExceptionTemplateId, BulkMerchantMaster.BankId);
                var mdrTemplate = MDRTemplateDBHelper.GetMDRTemplateSelectByBankMDRTemplateId(mdrExceptionTemplateId, BulkMerchantMaster.BankId);
                var bankExceptional = BankMDRExceptionalDBHelper.GetBankMDRExceptionalByBankMDRTemplateId(mdrExceptionTemplateId, BulkMerchantMaster.BankId);
                foreach (var mDRTemplate in mdrTemplate)
                {
                    var merchantMDRExpTemplate = new MerchantMDRExpTemplate
                    {
                        Id = (--MinusCounter),
                        ChanelId = mDRTemplate.ChanelId,
                        IsAmountRule = mDRTemplate.IsAmountRule,
                        IsBinRule = mDRTemplate.IsBinRule,
                        IsInstallment = mDRTemplate.IsInstallment,
                        IsMCCRule = mDRTemplate.IsMCCRule,
                        IsMIDRule = mDRTemplate.IsMIDRule,
                        IsSeasonalRule = mDRTemplate.IsSeasonalRule,
                        RuleOrder = mDRTemplate.RuleOrder,
                        TerminalTypeId = bankTemplate.TerminalTypeId
                    };

                    req.MerchantMDRExpTemplate.Add(merchantMDRExpTemplate);

                    // Copies only the exceptional rows whose MDRTemplateId matches the current
                    // template. Amounts and limits come from the bank row; the rule flags and rule
                    // order come from the template.
                    foreach (var exceptionBank in bankExceptional.Where(s => s.MDRTemplateId == mDRTemplate.Id))
                    {
                        // Every copied exceptional row has Id -1. Only MerchantMDRExpTemplateId
                        // tells them apart by template.
                        var newMerchantMDRException = new MerchantMDRExceptionalVM
                        {
                            Id = -1,
                            AmountFrom = exceptionBank.AmountFrom,
                            AmountTo = exceptionBank.AmountTo,
                            BinFrom = exceptionBank.BinFrom,
                            BinTo = exceptionBank.BinTo,
                            DateFrom = exceptionBank.DateFrom,
                            DateTo = exceptionBank.DateTo,
                            MDRFlat = exceptionBank.MDRFlat,
                            MDRValue = exceptionBank.MDRValue,
                            MaxMDRLimits = exceptionBank.MaxMDRLimits,
                            MinMDRLimits = exceptionBank.MinMDRLimits,
                            TahweelScheme = exceptionBank.TahweelScheme,
                            InstallmentMonths = exceptionBank.InstallmentMonths,
                            MerchantMDRExpTemplateId = MinusCounter,
                            ChanelId = mDRTemplate.ChanelId,
                            IsAmountRule = mDRTemplate.IsAmountRule,
                            IsBinRule = mDRTemplate.IsBinRule,
                            IsInstallment = mDRTemplate.IsInstallment,
                            IsMCCRule = mDRTemplate.IsMCCRule,
                            IsMIDRule = mDRTemplate.IsMIDRule,
                            IsSeasonalRule = mDRTemplate.IsSeasonalRule,
                            RuleOrder = mDRTemplate.RuleOrder,
                            TerminalTypeId = bankTemplate.TerminalTypeId
                        };
                        req.MerchantMDRExceptional.Add(newMerchantMDRException);
                    }

                }
            }

            // The parent merchant is found by the MerchantId given in the row and linked by its
            // MerchantRefId. A parent that is not found makes this throw and fails the row.
            if (!string.IsNullOrWhiteSpace(item.ParentMerchantId))
            {
                var ParentMerchant = MerchantDBHelper.GetMerchantByMerchantId(Convert.ToInt64(item.ParentMerchantId));
                req.Merchant.MerchantParentId = Convert.ToInt32(ParentMerchant.MerchantRefId);
            }

            // An aggregator that is not found is skipped and AggregatorId stays unset.
            if (!string.IsNullOrWhiteSpace(item.AggMerchantId))
            {
                var aggregatorMerchant = MerchantDBHelper.GetMerchantByMerchantId(Convert.ToInt64(item.AggMerchantId));

                if (!(aggregatorMerchant is null))
                {
                    req.Merchant.AggregatorId = aggregatorMerchant.MerchantRefId;
                }
            }

            //To get new Merchant Id
            var getNewMerchantIdRes = new GetNewMerchantId
            {
                AllowAnonymous = true
            }.ExecuteOperation(new GetNewMerchantIdReq() { BankId = BulkMerchantMaster.BankId });

            // The new id comes from the GetNewMerchantId response. It also becomes the portal
            // username unless PortalLoginUsername is "1".
            req.Merchant.MerchantId = getNewMerchantIdRes.MerchantId;

            //set merchant username
            if (item.PortalLoginUsername != "1")
            {
                req.MerchantUserName = req.Merchant.MerchantId.ToString();
            }
            else
            {
                // With PortalLoginUsername "1", the username follows the ContactPersonPhone prefix
                // rules but without "+". A mobile starting with the phone code is kept, one
                // starting with "9" gets "218", one starting with "0" is kept, and others get "0".
                req.MerchantUserName =
                    (item.ContactPersonMobile.StartsWith(phoneCode)) ? item.ContactPersonMobile : (item.ContactPersonMobile.StartsWith("9")) ? "218" + item.ContactPersonMobile : (item.ContactPersonMobile.StartsWith("0")) ? item.ContactPersonMobile : "0" + item.ContactPersonMobile;
            }

            //set Merchant user full name
            req.MerchantUserFullName = item.FullName;

            //set Merchant user email
            req.MerchantUserEmail = item.UserEmail;

            //set merchant notification method
            FillMerchantNotificationMethod(req, item.NotificationMethod.ToLower());

            //Set Maximum Balance Limit
            if (isSVA && !isSettledByAggregator)
            {
                // Set only for SVA merchants not settled by an aggregator. Convert.ToDecimal turns
                // a null string into 0, while an empty or non-numeric value throws and fails the
                // row.
                req.MaxBalanceLimit = Convert.ToDecimal(item.SVAMaxBalanceLimit);
            }

            //set MerchantSettlementData
            req.MerchantSettlementData = new MerchantSettlement
            {
                SettCurrency = item.SettCurrency,
                SettDuration = Convert.ToInt32(item.SettDuration)
            };

            // The bank account number is passed through RC4DataEncryption.EncryptData and set only
            // for non-SVA merchants not settled by an aggregator. Otherwise SettBankAccNumber is
            // not assigned.
            if (!isSVA && !isSettledByAggregator)
                req.MerchantSettlementData.SettBankAccNumber = RC4DataEncryption.EncryptData(item.BankAccNumber);

            // Set Transaction Limits
            req.MerchantTransactionLimit = new TransactionLimit
            {
                MinTxnAmount = Convert.ToDecimal(item.MinTxnAmnt),
                MaxTxnLimit = Convert.ToDecimal(item.MaxTxnAmnt),
                MaxTxnCountDay = Convert.ToInt32(item.DailyMaxTxnCount),
                DailyLimitAmount = Convert.ToDecimal(item.DailyLimitAmnt),
                MonthlyLimitAmount = Convert.ToDecimal(item.MonthlyLimitAmnt)
            };

            //set tahweel account
            if (isTahweel)
            {
                // Built from the raw IsTahweel flag, so a wallet account is still composed when
                // IsTahweelSuspend has turned IsTahweel off on the merchant.
                req.MerchantWalletAccount = new WalletAccount();

                if (!string.IsNullOrWhiteSpace(item.TahweelMobile))
                {
                    // Every "+2" is removed, then a leading "002" is cut, then a "0" is added
                    // unless the number already starts with "0". "+201001234567", "00201001234567"
                    // and "1001234567" all become "01001234567". A remainder shorter than three
                    // characters makes Substring throw and fails the row.
                    var mobile = item.TahweelMobile.Replace("+2", string.Empty);
                    if (mobile.Substring(0, 3) == "002")
                        mobile = mobile.Substring(3);

                    var num = (mobile.Substring(0, 1) == 0.ToString()) ? string.Empty : 0.ToString();
                    var formattedMobileNumber = num + mobile;
                    req.MerchantWalletAccount.MobileNumber = formattedMobileNumber;
                }

                req.MerchantWalletAccount.IdentificationNumber = item.TahweelIdentNumber;
                req.MerchantWalletAccount.IdentificationType = Convert.ToInt32(item.TahweelIdentType);
                req.MerchantWalletAccount.NationalId = item.TahweelNationalId;

                // A positive issuance office id also sets GovernorateId from the cached office
                // list. First throws if that id is not cached, failing the row. A null id converts
                // to 0 and skips this block.
                if (Convert.ToInt32(item.TahweelIssuancePlaceOfficeId) > 0)
                {
                    req.MerchantWalletAccount.GovernorateId = CacheManager.Instance.IssuancePlaceOfficeList.First(s => s.Id == Convert.ToInt32(item.TahweelIssuancePlaceOfficeId)).GovernorateId;
                    req.MerchantWalletAccount.IssuancePlaceOfficeId = Convert.ToInt32(item.TahweelIssuancePlaceOfficeId);
                }

                req.MerchantWalletAccount.IsParent = true;
            }

            //set MiGS
            if (isMiGS)
            {
                // Looks up the MiGS host master for the bank; if none is found, this throws and
                // fails the row. Each credential goes through RC4DataEncryption.EncryptData, and
                // only the user name is trimmed, so a null MiGSUser also throws.
                BankHost migsMaster = BankHostsDBHelper.GetBankHostMaster((int)SystemHostServices.MiGS, bankConfiguration.BankId);
                if (migsMaster is null)
                {
                    throw new SOLRANEXSystemException("Couldn't found MiGS Master");
                }

                req.MerchantMiGSAccount = new List<MiGSAccountVM>
                {
                    new MiGSAccountVM
                    {
                        AMAUser = RC4DataEncryption.EncryptData(item.MiGSUser.Trim()),
                        AMAAccessCode = RC4DataEncryption.EncryptData(item.MiGSAccessCode),
                        AMAMerchantId = RC4DataEncryption.EncryptData(item.MiGSMerchantId),
                        AMAPassword = RC4DataEncryption.EncryptData(item.MiGSPassword),
                        AMASecretHashKey = RC4DataEncryption.EncryptData(item.MiGSSecretHashKey),
                        BankHostId = migsMaster.Id != null ? (int)migsMaster.Id : 0,
                        BankId = bankConfiguration.BankId,
                        IsDeleted = false,
                    }
                };
            }

            //set MPGS
            if (isMPGS)
            {
                // Follows the same pattern as MiGS, but all four MPGS values are trimmed, so any
                // null one throws and fails the row.
                BankHost mpgsMaster = BankHostsDBHelper.GetBankHostMaster((int)SystemHostServices.MPGS, bankConfiguration.BankId);
                if (mpgsMaster is null)
                {
                    throw new SOLRANEXSystemException("Couldn't found MPGS Master");
                }

                req.MerchantMPGSAccount = new List<MPGSAccountVM>
                {
                    new MPGSAccountVM
                    {
                        MerchantName = RC4DataEncryption.EncryptData(item.MPGSMerchantName.Trim()),
                        Password = RC4DataEncryption.EncryptData(item.MPGSPassword.Trim()),
                        URL = RC4DataEncryption.EncryptData(item.MPGSURL.Trim()),
                        UserName = RC4DataEncryption.EncryptData(item.MPGSUsername.Trim()),
                        BankHostId = mpgsMaster.Id != null ? (int)mpgsMaster.Id : 0,
                        BankId = bankConfiguration.BankId
                    }
                };
            }

            //set SettlementAccountType
            if (isSVA)
            {
                // The values "1", "2" and "3" also copy the row's CountryId into SettCountry. Any
                // other non-SVA value leaves SettlementAccountType and SettCountry unassigned
                // here.
                req.MerchantSettlementData.SettlementAccountType = (int)Common.Constants.SettlementAccountType.SVA;
            }
            else if (item.SettlementAccType == "1")
            {
                
                req.MerchantSettlementData.SettlementAccountType = (int)Common.Constants.SettlementAccountType.LocalAccount;
                req.MerchantSettlementData.SettCountry = item.CountryId;
            }
            else if (item.SettlementAccType == "2")
            {
                req.MerchantSettlementData.SettlementAccountType = (int)Common.Constants.SettlementAccountType.AEAccount;
                req.MerchantSettlementData.SettCountry = item.CountryId;
            }
            else if (item.SettlementAccType == "3")
            {
                req.MerchantSettlementData.SettlementAccountType = (int)Common.Constants.SettlementAccountType.International;
                req.MerchantSettlementData.SettCountry = item.CountryId;
            }

            //set Channels
            req.MerchantMDRListData = new List<MerchantMDR>();

            //Set webTerminal Visa MasterCard
            var webTerminalVisaMasterCard = new MerchantMDR()
            {
                MDRFlat = Convert.ToDecimal(string.IsNullOrEmpty(item.WebTerminalVisaMasterCardMDRFlat) ? "0" : item.WebTerminalVisaMasterCardMDRFlat),
                MDRValue = Convert.ToDecimal(string.IsNullOrEmpty(item.WebTerminalVisaMasterCardMDRValue) ? "0" : item.WebTerminalVisaMasterCardMDRValue),
                MinMDRLimits = Convert.ToDecimal(string.IsNullOrEmpty(item.WebTerminalVisaMasterCardMDRMIN) ? "0" : item.WebTerminalVisaMasterCardMDRMIN),
                MaxMDRLimits = Convert.ToDecimal(string.IsNullOrEmpty(item.WebTerminalVisaMasterCardMDRMAX) ? "0" : item.WebTerminalVisaMasterCardMDRMAX),
                TerminalTypeId = 103,
                MDRType = 1
            };

            // The list ends up with 16 rows: four for each TerminalTypeId (103, 102, 101 and 104,
            // in that order), with MDRType 1 to 4 each. An empty field is read as "0", but a value
            // of only spaces or a non-numeric value makes Convert.ToDecimal throw and fails the
            // row.
            req.MerchantMDRListData.Add(webTerminalVisaMasterCard);

            //Set webTerminal Domestic Card
            var webTerminalDomesticCard = new MerchantMDR()
            {
                MDRFlat = Convert.ToDecimal(string.IsNullOrEmpty(item.WebTerminalDomesticCardMDRFlat) ? "0" : item.WebTerminalDomesticCardMDRFlat),
                MDRValue = Convert.ToDecimal(string.IsNullOrEmpty(item.WebTerminalDomesticCardMDRValue) ? "0" : item.WebTerminalDomesticCardMDRValue),
                MinMDRLimits = Convert.ToDecimal(string.IsNullOrEmpty(item.WebTerminalDomesticCardMDRMIN) ? "0" : item.WebTerminalDomesticCardMDRMIN),
                MaxMDRLimits = Convert.ToDecimal(string.IsNullOrEmpty(item.WebTerminalDomesticCardMDRMAX) ? "0" : item.WebTerminalDomesticCardMDRMAX),
                TerminalTypeId = 103,
                MDRType = 2
            };

            // For TerminalTypeId 103, 102 and 101, only MDRType 1 and 2 take values from the row.
            // MDRType 3 and 4 are added with all amounts set to 0.
            req.MerchantMDRListData.Add(webTerminalDomesticCard);

            //Set webTerminal All On Us
            var webTerminalAllOnUs = new MerchantMDR()
            {
                MDRFlat = 0,
                MDRValue = 0,
                MinMDRLimits = 0,
                MaxMDRLimits = 0,
                TerminalTypeId = 103,
                MDRType = 3
            };

            req.MerchantMDRListData.Add(webTerminalAllOnUs);

            //Set webTerminal Tahweel
            var webTerminalTahweel = new MerchantMDR()
            {
                MDRFlat = 0,
                MDRValue = 0,
                MinMDRLimits = 0,
                MaxMDRLimits = 0,
                TerminalTypeId = 103,
                MDRType = 4
            };

            req.MerchantMDRListData.Add(webTerminalTahweel);

            //Set posTerminal Visa MasterCard
            var posTerminalVisaMasterCard = new MerchantMDR()
            {
                MDRFlat = Convert.ToDecimal(string.IsNullOrEmpty(item.PosVisaMasterCardMDRFlat) ? "0" : item.PosVisaMasterCardMDRFlat),
                MDRValue = Convert.ToDecimal(string.IsNullOrEmpty(item.PosVisaMasterCardMDRValue) ? "0" : item.PosVisaMasterCardMDRValue),
                MinMDRLimits = Convert.ToDecimal(string.IsNullOrEmpty(item.PosVisaMasterCardMDRMIN) ? "0" : item.PosVisaMasterCardMDRMIN),
                MaxMDRLimits = Convert.ToDecimal(string.IsNullOrEmpty(item.PosVisaMasterCardMDRMAX) ? "0" : item.PosVisaMasterCardMDRMAX),
                TerminalTypeId = 102,
                MDRType = 1
            };

            req.MerchantMDRListData.Add(posTerminalVisaMasterCard);

            //Set posTerminal Domestic Card
            var posTerminalDomesticCard = new MerchantMDR()
            {
                MDRFlat = Convert.ToDecimal(string.IsNullOrEmpty(item.PosDomesticCardMDRFlat) ? "0" : item.PosDomesticCardMDRFlat),
                MDRValue = Convert.ToDecimal(string.IsNullOrEmpty(item.PosDomesticCardMDRValue) ? "0" : item.PosDomesticCardMDRValue),
                MinMDRLimits = Convert.ToDecimal(string.IsNullOrEmpty(item.PosDomesticCardMDRMIN) ? "0" : item.PosDomesticCardMDRMIN),
                MaxMDRLimits = Convert.ToDecimal(string.IsNullOrEmpty(item.PosDomesticCardMDRMAX) ? "0" : item.PosDomesticCardMDRMAX),
                TerminalTypeId = 102,
                MDRType = 2
            };

            req.MerchantMDRListData.Add(posTerminalDomesticCard);

            //Set posTerminal All On Us
            var posTerminalAllOnUs = new MerchantMDR()
            {
                MDRFlat = 0,
                MDRValue = 0,
                MinMDRLimits = 0,
                MaxMDRLimits = 0,
                TerminalTypeId = 102,
                MDRType = 3
            };

            req.MerchantMDRListData.Add(posTerminalAllOnUs);

            //Set posTerminal Tahweel
            var posTerminalTahweel = new MerchantMDR()
            {
                MDRFlat = 0,
                MDRValue = 0,
                MinMDRLimits = 0,
                MaxMDRLimits = 0,
                TerminalTypeId = 102,
                MDRType = 4
            };

            req.MerchantMDRListData.Add(posTerminalTahweel);

            //Set miniPosTerminal Visa MasterCard
            var miniPosTerminalVisaMasterCard = new MerchantMDR()
            {
                MDRFlat = Convert.ToDecimal(string.IsNullOrEmpty(item.MiniPosVisaMasterCardMDRFlat) ? "0" : item.MiniPosVisaMasterCardMDRFlat),
                MDRValue = Convert.ToDecimal(string.IsNullOrEmpty(item.MiniPosVisaMasterCardMDRValue) ? "0" : item.MiniPosVisaMasterCardMDRValue),
                MinMDRLimits = Convert.ToDecimal(string.IsNullOrEmpty(item.MiniPosVisaMasterCardMDRMIN) ? "0" : item.MiniPosVisaMasterCardMDRMIN),
                MaxMDRLimits = Convert.ToDecimal(string.IsNullOrEmpty(item.MiniPosVisaMasterCardMDRMAX) ? "0" : item.MiniPosVisaMasterCardMDRMAX),
                TerminalTypeId = 101,
                MDRType = 1
            };

            req.MerchantMDRListData.Add(miniPosTerminalVisaMasterCard);

            //Set miniPosTerminal Domestic Card
            var miniPosTerminalDomesticCard = new MerchantMDR()
            {
                MDRFlat = Convert.ToDecimal(string.IsNullOrEmpty(item.MiniPosDomesticCardMDRFlat) ? "0" : item.MiniPosDomesticCardMDRFlat),
                MDRValue = Convert.ToDecimal(string.IsNullOrEmpty(item.MiniPosDomesticCardMDRValue) ? "0" : item.MiniPosDomesticCardMDRValue),
                MinMDRLimits = Convert.ToDecimal(string.IsNullOrEmpty(item.MiniPosDomesticCardMDRMIN) ? "0" : item.MiniPosDomesticCardMDRMIN),
                MaxMDRLimits = Convert.ToDecimal(string.IsNullOrEmpty(item.MiniPosDomesticCardMDRMAX) ? "0" : item.MiniPosDomesticCardMDRMAX),
                TerminalTypeId = 101,
                MDRType = 2
            };

            req.MerchantMDRListData.Add(miniPosTerminalDomesticCard);

            //Set miniPosTerminal All On Us
            var miniPosTerminalAllOnUs = new MerchantMDR()
            {
                MDRFlat = 0,
                MDRValue = 0,
                MinMDRLimits = 0,
                MaxMDRLimits = 0,
                TerminalTypeId = 101,
                MDRType = 3
            };

            req.MerchantMDRListData.Add(miniPosTerminalAllOnUs);

            //Set miniPosTerminal Tahweel
            var miniPosTerminalTahweel = new MerchantMDR()
            {
                MDRFlat = 0,
                MDRValue = 0,
                MinMDRLimits = 0,
                MaxMDRLimits = 0,
                TerminalTypeId = 101,
                MDRType = 4
            };

            req.MerchantMDRListData.Add(miniPosTerminalTahweel);

            //Set webCheckOut Visa MasterCard
            var webCheckOutVisaMasterCard = new MerchantMDR()
            {
                MDRFlat = 0,
                MDRValue = 0,
                MinMDRLimits = 0,
                MaxMDRLimits = 0,
                TerminalTypeId = 104,
                MDRType = 1
            };

            // TerminalTypeId 104 works the other way round: MDRType 1 and 2 are all 0, while
            // MDRType 3 and 4 take the row's DigitalQRWalletTahweel and DigitalQRMVisa values.
            req.MerchantMDRListData.Add(webCheckOutVisaMasterCard);

            //Set webCheckOut Domestic Card
            var webCheckOutDomesticCard = new MerchantMDR()
            {
                MDRFlat = 0,
                MDRValue = 0,
                MinMDRLimits = 0,
                MaxMDRLimits = 0,
                TerminalTypeId = 104,
                MDRType = 2
            };

            req.MerchantMDRListData.Add(webCheckOutDomesticCard);

            //Set webCheckOut Tahweel
            var webCheckOutTahweel = new MerchantMDR()
            {
                MDRFlat = Convert.ToDecimal(string.IsNullOrEmpty(item.DigitalQRWalletTahweelMDRFlat) ? "0" : item.DigitalQRWalletTahweelMDRFlat),
                MDRValue = Convert.ToDecimal(string.IsNullOrEmpty(item.DigitalQRWalletTahweelMDRValue) ? "0" : item.DigitalQRWalletTahweelMDRValue),
                MinMDRLimits = Convert.ToDecimal(string.IsNullOrEmpty(item.DigitalQRWalletTahweelMDRMIN) ? "0" : item.DigitalQRWalletTahweelMDRMIN),
                MaxMDRLimits = Convert.ToDecimal(string.IsNullOrEmpty(item.DigitalQRWalletTahweelMDRMAX) ? "0" : item.DigitalQRWalletTahweelMDRMAX),
                TerminalTypeId = 104,
                MDRType = 3
            };

            req.MerchantMDRListData.Add(webCheckOutTahweel);

            //Set webCheckOut ALPMAR
            var webCheckOutALPMAR = new MerchantMDR()
            {
                MDRFlat = Convert.ToDecimal(string.IsNullOrEmpty(item.DigitalQRMVisaMDRFlat) ? "0" : item.DigitalQRMVisaMDRFlat),
                MDRValue = Convert.ToDecimal(string.IsNullOrEmpty(item.DigitalQRMVisaMDRValue) ? "0" : item.DigitalQRMVisaMDRValue),
                MinMDRLimits = Convert.ToDecimal(string.IsNullOrEmpty(item.DigitalQRMVisaMDRMIN) ? "0" : item.DigitalQRMVisaMDRMIN),
                MaxMDRLimits = Convert.ToDecimal(string.IsNullOrEmpty(item.DigitalQRMVisaMDRMAX) ? "0" : item.DigitalQRMVisaMDRMAX),
                TerminalTypeId = 104,
                MDRType = 4
            };

            req.MerchantMDRListData.Add(webCheckOutALPMAR);

            // In the environment named Staging, IsInvoiceCloud is copied from IsPayLink, replacing
            // the row's own flag, and Meeza pre-auth and single-message are switched off. In any
            // other environment, the row's web and VPOS acquirer ids are copied instead.
            if (Common.Constants.Resources.SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.Staging.ToString())
            {
                req.Merchant.IsInvoiceCloud = req.Merchant.IsPayLink;
                req.Merchant.IsMeezaPreAuth = false;
                req.Merchant.IsSingleMessageForMeeza = false;
            }
            else
            {
                req.WebAcquirerId = item.WebAcquirerId;
                req.VposAcquirerId = item.VposAcquirerId;
            }
        }

        /// <summary>
        /// Converts the notification method text to an int; lowercasing does not change digits. A
        /// non-numeric value throws FormatException here, and a null value already throws at
        /// ToLower in the caller. Either way the row fails.
        /// </summary>
        private static void FillMerchantNotificationMethod(SaveMerchantReq req, string notificationMethod)
        {
            req.MerchantNotificationMethod = Convert.ToInt32(notificationMethod);
        }

    }
}
