/*
 * Saves the validated rows of a bulk terminal upload as real terminals. ValidateRequest loads the
 * master record and its detail rows into instance properties that Execute relies on, so the two
 * must run in that order on the same instance. Execute marks the master StartThreads, puts it in
 * the shared cache and drains the validated rows through a queue on worker tasks. Each row becomes
 * a DeployTerminal request built by ComposeRequest and run by SaveTerminal. The worker that
 * empties the queue writes the final master and bulk-action statuses and evicts the cache entry.
 */
using TerminalType = Common.Constants.TerminalType;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.TerminalMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;


namespace SOLRANEX.TerminalManagement
{
    public class SaveBulkTerminal : SaveBulkTerminal<SaveBulkTerminalReq, SaveBulkTerminalRes>
    {
    }

    public class SaveBulkTerminal<T, R> : TransformOperationBase<T, R>
        where T : SaveBulkTerminalReq, new()
        where R : SaveBulkTerminalRes, new()
    {
        /// <summary>
        /// Loaded by ValidateRequest and changed throughout Execute. Execute puts this same object
        /// into the cache, so workers see its status changes through their cache lookups unless
        /// another entry replaces it.
        /// </summary>
        private BulkTerminalMaster BulkTerminalMaster { get; set; }
        /// <summary>
        /// All detail rows of the master as loaded in ValidateRequest. Execute narrows the list to
        /// Validated rows in reverse order.
        /// </summary>
        private List<BulkTerminalDetails> BulkTerminalDetailsList { get; set; }

        /// <summary>
        /// Timing notes gathered across both phases. They are written once through
        /// LogManager.LogMessage on Execute's two normal exits.
        /// </summary>
        private StringBuilder serviceLogs = new StringBuilder();
        /// <summary>
        /// Static, so every instance and request shares it. It serializes the dequeue step across
        /// workers.
        /// </summary>
        private static Mutex mut = new Mutex();
        private static readonly object objmVisaSave = new object();
        static object _lock = new object();
        /// <summary>
        /// Count of rows whose deploy succeeded. It is compared with TerminalCount to choose the
        /// final master and action statuses.
        /// </summary>
        private int CountSaved;

        /// <summary>
        /// Rejects non-positive master ids and unknown masters. It allows saving only when the
        /// master status is Checked, Validated or null.
        /// </summary>
        protected override void ValidateRequest(T requestParameter)
        {
            serviceLogs.AppendLine($"--- Start ValidateRequest BulkTerminalMasterId:{requestParameter.BulkTerminalMasterId} - Date {DateTime.Now}");
            if (requestParameter.BulkTerminalMasterId <= 0)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }

            BulkTerminalMaster = BulkTerminalMasterDBHelper.GetBulkTerminalMaster(requestParameter.BulkTerminalMasterId);
            if (BulkTerminalMaster == null)
            {
                throw new SOLRANEXSystemException("Bulk Terminal Master File not Found");
            }

            // A null Status skips this check, so a master with no status can be saved. Any other
            // status besides Checked or Validated throws with the status name in the message.
            if (BulkTerminalMaster != null && BulkTerminalMaster.Status != (int)BulkTerminalMasterStatus.Checked   
              && BulkTerminalMaster.Status != (int)BulkTerminalMasterStatus.Validated
              && BulkTerminalMaster.Status.HasValue)
            {
                throw new SOLRANEXSystemException("This file is not enabled to save, Current status " + (BulkTerminalMasterStatus)BulkTerminalMaster.Status);
            }
            
            if (BulkTerminalMaster != null)
                BulkTerminalDetailsList = BulkTerminalDetailsDBHelper.GetBulkTerminalDetails(0, BulkTerminalMaster.Id);
            serviceLogs.AppendLine($"--- End ValidateRequest BulkTerminalMasterId:{requestParameter.BulkTerminalMasterId} - Date {DateTime.Now}");

        }
        protected override void Execute(T requestParameter, R responseParameter)
        {
            serviceLogs.AppendLine($"--- Start Execute BulkTerminalMasterId:{requestParameter.BulkTerminalMasterId} - Date {DateTime.Now}");

            // The master is persisted as StartThreads before any row work. Workers keep going only
            // while the cached master still shows this status.
            BulkTerminalMaster.Status = (int)BulkTerminalMasterStatus.StartThreads;
            BulkTerminalMaster.UpdateDate = DateTime.Now;
            BulkTerminalMasterDBHelper.SaveBulkTerminalMaster(BulkTerminalMaster);

            responseParameter.Success = SuccessEnum.True;
            // Loads the bulk action record for this master up front. Every finishing path below
            // sets its StatusId and saves it.
            var bulkActions = BulkActionsDBHelper.GetBulkActions(null, null, requestParameter.BulkTerminalMasterId);
            #region CacheManager.Instance.BulkTerminalMasterList
            // Puts the current master object in the cache, replacing any older entry with the same
            // Id. Workers read the status from this entry and stop when the entry is missing or no
            // longer StartThreads.
            if (!CacheManager.Instance.BulkTerminalMasterList.Any(x => x.Id == BulkTerminalMaster.Id))
            {
                CacheManager.Instance.BulkTerminalMasterList.Add(BulkTerminalMaster);
            }
            else
            {
                var oldBulkTerminalMaster = CacheManager.Instance.BulkTerminalMasterList.FirstOrDefault(x => x.Id == BulkTerminalMaster.Id);
                CacheManager.Instance.BulkTerminalMasterList.Remove(oldBulkTerminalMaster);
                CacheManager.Instance.BulkTerminalMasterList.Add(BulkTerminalMaster);
            }
            #endregion

            // The worker count comes from configuration. A non-numeric value throws before any row
            // is touched, leaving the master saved as StartThreads and still cached.
            var noOfTaskSave = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.ThreadCountBulkTerminalSave);
            int noOfThreads = 0;
            if (!int.TryParse(noOfTaskSave, out noOfThreads))
            {
                throw new SOLRANEXBusinessException("ThreadCountBulkTerminalSave configuration is not valid.");
            }

            serviceLogs.AppendLine($"--- Start Task SaveBulkTerminal BulkTerminalMasterId:{requestParameter.BulkTerminalMasterId} - Date {DateTime.Now}");
            if (BulkTerminalDetailsList != null)
                BulkTerminalDetailsList = BulkTerminalDetailsList.Where(x => x.RecordStatus == (int)BulkTerminalDetailsRecordStatus.Validated).Reverse().ToList();

            if (BulkTerminalDetailsList == null || !BulkTerminalDetailsList.Any())
            {
                // With nothing to save, CountSaved is still 0, so the master becomes
                // SavedSuccessfully only when TerminalCount is 0. For example, a TerminalCount of
                // 5 gives SavingFailed. The action status is chosen from the same comparison, and
                // then the cache entry is removed and the log is written.
                BulkTerminalMaster.Status = (CountSaved == BulkTerminalMaster.TerminalCount) ? (int)BulkTerminalMasterStatus.SavedSuccessfully : (int)BulkTerminalMasterStatus.SavingFailed;
                bulkActions.StatusId = (CountSaved == BulkTerminalMaster.TerminalCount) ? (int)BulkTerminalActionStatus.Saving : (int)BulkTerminalActionStatus.Saved;

                BulkTerminalMaster.UpdateDate = DateTime.Now;
                BulkTerminalMasterDBHelper.SaveBulkTerminalMaster(BulkTerminalMaster);

                if (CacheManager.Instance.BulkTerminalMasterList.Any(x => x.Id == BulkTerminalMaster.Id))
                {
                    var oldBulkTerminalMaster = CacheManager.Instance.BulkTerminalMasterList.FirstOrDefault(x => x.Id == BulkTerminalMaster.Id);
                    CacheManager.Instance.BulkTerminalMasterList.Remove(oldBulkTerminalMaster);
                }

                bulkActions.UpdatedDate = DateTime.Now;
                BulkActionsDBHelper.SaveBulkActions(bulkActions);

                LogManager.LogMessage(serviceLogs, "SaveBulkTerminal");
                return;
            }

            // Caps the worker count at one. Zero or a negative value starts no tasks, so WaitAll
            // returns at once and the rows stay Validated.
            noOfThreads = noOfThreads > 1 ? 1 : noOfThreads;
            // The queue is seeded with the filtered rows. Each worker loops until the queue
            // reports empty.
            ConcurrentQueue<BulkTerminalDetails> q = new ConcurrentQueue<BulkTerminalDetails>(BulkTerminalDetailsList);
            List<Task> tasks = new List<Task>();
            for (var i = 0; i < noOfThreads; i++)
            {
                Thread.Sleep(10);
                tasks.Add(Task.Run(() =>
                {
                    while (!q.IsEmpty)
                    {
                        // Dequeues under the static mutex. When TryDequeue returns false, the loop
                        // just checks IsEmpty again.
                        mut.WaitOne();
                        BulkTerminalDetails bulkTerminalDetails; bool isRemoved = q.TryDequeue(out bulkTerminalDetails);
                        mut.ReleaseMutex();
                        if (isRemoved)
                        {
                            try
                            {
                                #region CacheManager.Instance.CheckBankListOut
                                // Reads the master from the cache again for every row. Removing
                                // the entry, or moving its status away from StartThreads, stops
                                // this worker before its next row.
                                var iBulkTerminalMaster = CacheManager.Instance.BulkTerminalMasterList.FirstOrDefault(x => x.Id == BulkTerminalMaster.Id);
                                if (iBulkTerminalMaster != null)
                                {
                                    if (iBulkTerminalMaster.Status == (long)BulkTerminalMasterStatus.StartThreads)
                                    {
                                        bulkTerminalDetails.UpdateDate = DateTime.Now;
                                        // The row is persisted as ProcessingSave before the deploy
                                        // call, so its state is recorded while the call runs.
                                        bulkTerminalDetails.RecordStatus = (int)BulkTerminalDetailsRecordStatus.ProcessingSave;
                                        BulkTerminalDetailsDBHelper.SaveBulkTerminalDetails(bulkTerminalDetails);
                                        // The deploy runs as a background, anonymous operation.
                                        // The session and audit-log session ids are copied from
                                        // the incoming request.
                                        var saveTerminal = new DeployTerminal() { IsBackgroundTask = true, AllowAnonymous = true };
                                        var req = new DeployTerminalReq()
                                        {
                                            SessionId = requestParameter.SessionId,
                                            AuditLogSessionId = requestParameter.AuditLogSessionId
                                        };
                                        // TerminalObj holds the row's JSON. It is deserialized
                                        // into the BulkTerminal fields that ComposeRequest maps.
                                        var item = JsonConvert.DeserializeObject<BulkTerminal>(bulkTerminalDetails.TerminalObj);

                                        // An exception from ComposeRequest lands in the catch
                                        // below, which fails the whole master rather than only
                                        // this row. An exception from SaveTerminal's deploy call
                                        // is absorbed inside that method.
                                        ComposeRequest(req, item, requestParameter, bulkTerminalDetails.BulkTerminalMasterId);
                                        SaveTerminal(saveTerminal, req, bulkTerminalDetails);

                                        // Only the worker that finds the queue empty after its row
                                        // finalizes the run. It does not finalize when the cached
                                        // master is Cancelled.
                                        if (q.Count == 0 && iBulkTerminalMaster.Status != (int)BulkTerminalMasterStatus.Cancelled)
                                        {
                                            // Reads all rows of the master from the database
                                            // again, so failures are counted across the whole
                                            // master and not just this run.
                                            var terminalDetailsList = BulkTerminalDetailsDBHelper.GetBulkTerminalDetails(0, BulkTerminalMaster.Id);
                                            if (terminalDetailsList.Any())
                                            {
                                                // When the number of SavedFailed rows equals
                                                // TerminalCount, the master is set to Saving and the
                                                // action to SavingFailed. Otherwise both follow
                                                // CountSaved: 3 saved of a TerminalCount of 3 gives
                                                // SavedSuccessfully, and 2 of 3 gives SavingFailed.
                                                if (terminalDetailsList.Count(x => x.RecordStatus == (int)BulkTerminalDetailsRecordStatus.SavedFailed) == BulkTerminalMaster.TerminalCount)
                                                {
                                                    BulkTerminalMaster.Status = (int)BulkTerminalMasterStatus.Saving;
                                                    bulkActions.StatusId = (int)BulkTerminalActionStatus.SavingFailed;
                                                }
                                                else
                                                {
                                                    BulkTerminalMaster.Status = (CountSaved == BulkTerminalMaster.TerminalCount) ? (int)BulkTerminalMasterStatus.SavedSuccessfully : (int)BulkTerminalMasterStatus.SavingFailed;
                                                    bulkActions.StatusId = (CountSaved == BulkTerminalMaster.TerminalCount) ? (int)BulkTerminalActionStatus.Saving : (int)BulkTerminalActionStatus.Saved;
                                                }
                                            }
                                            else
                                            {
                                                BulkTerminalMaster.Status = (CountSaved == BulkTerminalMaster.TerminalCount) ? (int)BulkTerminalMasterStatus.SavedSuccessfully : (int)BulkTerminalMasterStatus.SavingFailed;
                                                bulkActions.StatusId = (CountSaved == BulkTerminalMaster.TerminalCount) ? (int)BulkTerminalActionStatus.Saving : (int)BulkTerminalActionStatus.Saved;
                                            }
                                           
                                            BulkTerminalMaster.UpdateDate = DateTime.Now;
                                            BulkTerminalMasterDBHelper.SaveBulkTerminalMaster(BulkTerminalMaster);

                                            // Evicting the cache entry ends the run for any later
                                            // worker check.
                                            if (CacheManager.Instance.BulkTerminalMasterList.Any(x => x.Id == BulkTerminalMaster.Id))
                                            {
                                                var oldBulkTerminalMaster = CacheManager.Instance.BulkTerminalMasterList.FirstOrDefault(x => x.Id == BulkTerminalMaster.Id);
                                                CacheManager.Instance.BulkTerminalMasterList.Remove(oldBulkTerminalMaster);
                                            }

                                            bulkActions.UpdatedDate = DateTime.Now;
                                            BulkActionsDBHelper.SaveBulkActions(bulkActions);
                                        }
                                    }
                                    else
                                    {
                                        // The cached status is no longer StartThreads, so this
                                        // worker leaves the loop and any rows still queued stay
                                        // unsaved.
                                        break;
                                    }
                                }
                                else
                                {
                                    // The cache entry is gone, so this worker stops processing.
                                    break;
                                }
                                #endregion
                            }
                            catch (Exception ex)
                            {
                                #region CacheManager.Instance.CheckBankListOut
                                // Any exception from a row marks the whole master Failed. The
                                // master is then evicted from the cache, so the next iteration of
                                // the loop breaks, and the action is marked Failed.
                                BulkTerminalMaster.Status = (int)BulkTerminalMasterStatus.Failed;
                                BulkTerminalMaster.UpdateDate = DateTime.Now;
                                BulkTerminalMasterDBHelper.SaveBulkTerminalMaster(BulkTerminalMaster);

                                //coded not allow the saving again in case of failed
                                if (CacheManager.Instance.BulkTerminalMasterList.Any(x => x.Id == BulkTerminalMaster.Id))
                                {
                                    var oldBulkTerminalMaster = CacheManager.Instance.BulkTerminalMasterList.FirstOrDefault(x => x.Id == BulkTerminalMaster.Id);
                                    CacheManager.Instance.BulkTerminalMasterList.Remove(oldBulkTerminalMaster);
                                }
                                #endregion
                                bulkActions.StatusId = (int)BulkTerminalActionStatus.Failed;
                                bulkActions.UpdatedDate = DateTime.Now;
                                BulkActionsDBHelper.SaveBulkActions(bulkActions);
                                LogManager.LogException(ex);
                            }
                        }
                    }
                }));
            }
            // Logged once the workers have been started, not after they finish. WaitAll below
            // blocks until they do finish.
            serviceLogs.AppendLine($"--- End Task SaveBulkTerminal BulkTerminalMasterId:{requestParameter.BulkTerminalMasterId} - Date {DateTime.Now}");

            Task.WaitAll(tasks.ToArray());
            serviceLogs.AppendLine($"--- End Execute BulkTerminalMasterId:{requestParameter.BulkTerminalMasterId} - Date {DateTime.Now}");

            LogManager.LogMessage(serviceLogs, "SaveBulkTerminal");
        }
        /// <summary>
        /// Runs the deploy operation for one row and records the outcome on that row. On success it
        /// sets Saved, copies the TerminalId of the node named in the response and increments
        /// CountSaved. A null or unsuccessful response sets SavedFailed with the response errors
        /// joined by periods.
        /// </summary>
        private void SaveTerminal(DeployTerminal saveTerminal, DeployTerminalReq req, BulkTerminalDetails item)
        {
            try
            {
                var res = saveTerminal.ExecuteOperation(req);
                if (res != null && res.Success == SuccessEnum.True)
                {
                    item.InsertionMessage = "Saved Successfully.";
                    item.RecordStatus = (int)BulkTerminalDetailsRecordStatus.Saved;
                    var terminal = TerminalDBHelper.GetTerminal(res.NodeId);
                    if (terminal != null)
                    {
                        item.TerminalID = terminal.TerminalId;
                    }
                    CountSaved += 1;
                }
                else
                {
                    var descItem = res != null ? $"Error Ticket Id: {res.ErrorTicket} Errors: {string.Join(".", res.Errors)}" : "Can't connect to save Terminal service.";
                    item.InsertionMessage = descItem;
                    item.RecordStatus = (int)BulkTerminalDetailsRecordStatus.SavedFailed;
                }
                item.UpdateDate = DateTime.Now;
                BulkTerminalDetailsDBHelper.SaveBulkTerminalDetails(item);
            }
            catch (Exception) // in case the Terminal service is inactive
            {
                // An exception from the deploy is absorbed here. The row is marked SavedFailed and
                // saved without a new UpdateDate, and the worker moves on to the next row.
                item.InsertionMessage = "Can't connect to save Terminal service.";
                item.RecordStatus = (int)BulkTerminalDetailsRecordStatus.SavedFailed;
                BulkTerminalDetailsDBHelper.SaveBulkTerminalDetails(item);
            }
        }
        /// <summary>
        /// Builds the deploy request from one bulk row, using the master's UserId and BankId. It
        /// throws a business exception when no terminal id can be generated or, for types "3" and
        /// "4", when the inventory serial, template name or app version is not found.
        /// </summary>
        private void ComposeRequest(DeployTerminalReq req, BulkTerminal item, T requestParamter, long bulkTerminalMasterId)
        {
            // A UPGMerchantID that does not parse leaves PrimaryMerchantId at 0 for the merchant
            // lookup.
            var res = decimal.TryParse(item.UPGMerchantID, out decimal PrimaryMerchantId);
            var PrimaryMerchantObj = MerchantDBHelper.GetMerchantByMerchantId(PrimaryMerchantId);


            req.Terminal = new Terminal();
            req.CurrentUserId = req.UserId = BulkTerminalMaster.UserId;
            req.PrimaryMerchantRefId = PrimaryMerchantObj.MerchantRefId;

            if (!string.IsNullOrWhiteSpace(item.UserEmail))
            {
                req.Email = item.UserEmail;
            }
            if (!string.IsNullOrWhiteSpace(item.UserFullName))
            {
                req.FullName = item.UserFullName;
            }
            if (!string.IsNullOrWhiteSpace(item.UserMobileNumber))
            {
                // The mobile number from the row is stored with a fixed "+20" prefix.
                req.Phone = "+20" + item.UserMobileNumber;
            }

            // Codes "1", "2" and "3" map to mobile, email and both. Any other value, including
            // null, means no notification.
            req.NotificationMethod = item.NotificationMethod == "1" ? (int)NotificationMethod.ByMobile
                                : item.NotificationMethod == "2" ? (int)NotificationMethod.ByEmail
                                : item.NotificationMethod == "3" ? (int)NotificationMethod.ByBoth
                                : (int)NotificationMethod.NoNotification;

            // Applied only when UserNameType is given and the type is not "1". A value of "1" sets
            // RegisterUserByMobile to true, and any other value sets it to false.
            if(!string.IsNullOrWhiteSpace(item.UserNameType) && item.TerminalType != "1")
                req.RegisterUserByMobile = item.UserNameType == "1";

            // Values that do not parse as booleans leave their flags false. The TryParse results
            // themselves are not checked.
            var isbooltahweel = bool.TryParse(item.MeezaDigital, out bool MeezaDigital);
            var isboolmVisa = bool.TryParse(item.mVisa, out bool mVisa);
            var isboolcard = bool.TryParse(item.CardEnabled, out bool CardEnabled);
          
            var isDigQRID = decimal.TryParse(item.DigitalTerminalQR, out decimal DigitalTerminalQRID);

            req.Terminal.IsTahweel = MeezaDigital;
            req.Terminal.IsCard = CardEnabled;
            req.Terminal.BulkTerminalMasterId = bulkTerminalMasterId;
            req.Terminal.IsMVisa = mVisa;
            req.Terminal.AcquirerTerminalId = req.AcquirerTerminalId = item.TerminalAcquiringID;
            req.Terminal.BankId = BulkTerminalMaster.BankId;
            req.Terminal.DeployDate = DateTime.Now;

            // The digital QR terminal is looked up only for mVisa or Meeza Digital terminals. An
            // unknown id leaves DigQRNodeId unset.
            if (req.Terminal.IsMVisa || req.Terminal.IsTahweel)
            {
                var DigitalTerminalQR = TerminalDBHelper.GetTerminalByTerminalId(DigitalTerminalQRID);
                if (DigitalTerminalQR != null)
                {
                    req.Terminal.DigQRNodeId = DigitalTerminalQR.NodeId;
                }
            }

            req.Terminal.Name = item.TerminalName;
            req.Terminal.Status = 0;
            req.Terminal.mVisaAccountId = 0;
            // Type codes "1", "2" and "3" give mPos, cPos and pPos. Any other value, including
            // "4", gives VirtualTerminal.
            req.Terminal.TerminalTypeId = (int)(item.TerminalType == "1" ? TerminalType.mPos :
                                              item.TerminalType == "2" ? TerminalType.cPos :
                                              item.TerminalType == "3" ? TerminalType.pPos : TerminalType.VirtualTerminal);

            if (!string.IsNullOrWhiteSpace(item.BranchCode))
            {
                // The branch is found by the merchant ref id and the branch code. Its Id becomes
                // the only entry in MerchantsBranch.
                var branch = MerchantBranchDBHelper.GetMerchantBranchByCodeOrName(long.Parse(PrimaryMerchantObj.MerchantRefId.ToString()), item.BranchCode, null);

                req.MerchantsBranch = new string[] { branch.Id.ToString() };
            }
            var terminalId = new NewTerminalId()
            {
                AllowAnonymous = true
            };
            var reqTerminalId = new NewTerminalIdReq() { CurrentUserBankId = BulkTerminalMaster.BankId };
            // A new terminal id is generated for the master's bank. On failure this method throws,
            // and Execute treats that as a failure of the whole batch.
            var resTerminalId = terminalId.ExecuteOperation(reqTerminalId);
            if (resTerminalId.Success == SuccessEnum.True)
            {
                req.Terminal.TerminalId = resTerminalId.Maxvalue;
            }
            else
                throw new SOLRANEXBusinessException("Can't Generate New TerminalId");
            // Type "1" carries only a WT_Domain. Types "3" and "4" need an inventory item by
            // serial, a template by name and an app version matching AppVersionNo for the bank,
            // and each one throws when missing. Other types need none of these.
            if (item.TerminalType == "1")
            {
                req.Terminal.WT_Domain = item.WT_Domain;
            }
            else if (item.TerminalType == "3" || item.TerminalType == "4")
            {
                var inventory = InventoryTerminalDBHelper.GetInventoryTerminalBySerialNumber(item.TerminalSerial);
                if (inventory != null)
                {
                    req.InventoryId = inventory.Id;
                }
                else
                    throw new SOLRANEXBusinessException("Couldn't find terminal template.");

                var templ = TerminalTemplateDBHelper.CheckTerminalTemplateName(0, item.TemplateName);
                if (templ != null)
                {
                    req.Terminal.TerminalTemplateId = templ.Id;
                }
                else
                    throw new SOLRANEXBusinessException("Couldn't find terminal template.");

                var appVersions = ApplicationVersionsDBHelper.GetAllApplicationVersionsByBank(BulkTerminalMaster.BankId);
                if (appVersions != null)
                {
                    var appVersion = appVersions.FirstOrDefault(x => x.VersionNo == item.AppVersionNo);
                    if (appVersion != null)
                    {
                        req.Terminal.ApplicationVersionId = appVersion.Id;
                    }
                    else
                        throw new SOLRANEXBusinessException("Couldn't find AppVersion.");
                }
                else
                    throw new SOLRANEXBusinessException("Couldn't find AppVersion.");
            }
        }
    }
}
