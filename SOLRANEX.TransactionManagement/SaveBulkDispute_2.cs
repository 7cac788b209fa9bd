/*
 * Marks a user's verified, validated or failed bulk dispute file as sent and hands its detail rows
 * to a Hangfire background job. The job submits each row as a debit/credit transaction.
 * ValidateRequest first checks the id, the owner and the status, then loads the master record and
 * its details into instance state. Execute saves the Sent status, mirrors the master in the shared
 * cache and enqueues HandleSaveBulkDispute, passing it everything it needs as arguments. The job
 * re-reads the cached master before each row, so a missing cache entry or a cached status other
 * than Sent stops the remaining rows. After the loop it derives the master's final status from the
 * stored detail rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Common.Constants;
using Common.Exceptions;
using Common.Message.TransactionMessages;
using Common.Message.UserManagementMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Definitions.Transform;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.Utilities;
using Common.DbPropertyLayer;
using Hangfire;
using Common.Message;

namespace SOLRANEX.TransactionManagement
{
    public class SaveBulkDispute<T, R> : TransformOperationBase<T, R>
         where T : SaveBulkDisputeReq, new()
         where R : SaveBulkDisputeRes, new()
    {
        #region Properties

        /// <summary>
        /// Static, so the count is shared by every instance and every background job in the
        /// process; SendDispute adds one per successful row and nothing here resets it.
        /// </summary>
        private static int CountSaved = 0;
        /// <summary>
        /// Collects progress lines from validation, execution and the background job; it is passed
        /// to the job and written to the log once, when the job ends.
        /// </summary>
        private StringBuilder serviceLogs = new StringBuilder();
        private int userId;
        private long bankId;
        /// <summary>
        /// Defaults to two decimal places; Execute replaces it with the fraction of the bank's
        /// default currency.
        /// </summary>
        private int decimalFraction = 2;

        /// <summary>
        /// Filled by ValidateRequest and read by Execute, so Execute depends on validation having
        /// run first on the same instance.
        /// </summary>
        private BulkDisputeMaster BulkDisputeMaster
        { get; set; }
        private List<BulkDisputeDetails> BulkDisputeDetailsList
        { get; set; }

        #endregion
        protected override void ValidateRequest(T requestParameter)
        {
            userId = Convert.ToInt32(profile.UserId);
            bankId = profile.BankId.Value;

            serviceLogs.AppendLine($"--- Start ValidateRequest BulkDisputeMasterId:{requestParameter.BulkDisputeMasterId} - Date {DateTime.Now}");
            // Ids of zero or below are rejected before any database lookup.
            if(requestParameter.BulkDisputeMasterId <= 0)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }
            BulkDisputeMaster = BulkDisputeMasterDBHelper.GetBulkDisputeMaster(requestParameter.BulkDisputeMasterId);
            if (BulkDisputeMaster == null)
            {
                throw new SOLRANEXSystemException("Bulk Dispute Master File not Found");
            }

            // Only the user who owns the file may save it.
            if (BulkDisputeMaster != null && BulkDisputeMaster.UserId != profile.UserId)
            {
                throw new SOLRANEXSystemException("User unAuthorized to save this bulk Dispute file");
            }

            // Verified, Validated and Failed files may be saved, so a file whose earlier run ended
            // Failed can be sent again; any other status, such as Sent, is refused with its name
            // in the message.
            if (BulkDisputeMaster != null && BulkDisputeMaster.Status != (int)BulkDisputeMasterStatus.Verified && BulkDisputeMaster.Status != (int)BulkDisputeMasterStatus.Failed && BulkDisputeMaster.Status != (int)BulkDisputeMasterStatus.Validated)
            {     
                throw new SOLRANEXSystemException("This file is not enabled to save, Current status " + ((BulkDisputeMasterStatus)BulkDisputeMaster.Status).ToString());
            }

            if (BulkDisputeMaster != null)
            {
                // Loads every detail row; filtering by row status happens later in the background
                // job.
                BulkDisputeDetailsList = BulkDisputeDetailsDBHelper.GetBulkDisputeDetailsByBulkDisputeMasterId(BulkDisputeMaster.Id);
            }
            serviceLogs.AppendLine($"--- End ValidateRequest BulkDisputeMasterId:{requestParameter.BulkDisputeMasterId} - Date {DateTime.Now}");
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Reads the bank's default currency from system configuration and takes its decimal
            // fraction, which the job uses for amount conversion.
            decimalFraction = CurrencyManagement.GetDecimalFraction(Convert.ToInt32(SysConfigurationManager.GetDefaultCurrency(Convert.ToInt64(profile.BankId.Value)).ParamValue));
            serviceLogs.AppendLine($"--- Start Execute BulkDisputeMasterId:{requestParameter.BulkDisputeMasterId} - Date {DateTime.Now}");
            try
            {
                // The Sent status is saved before the job is queued, and the job processes rows
                // only while the cached copy still reads Sent.
                BulkDisputeMaster.Status = (int)BulkDisputeMasterStatus.Sent;
                BulkDisputeMaster.LastUpdateDate = DateTime.Now;
                BulkDisputeMasterDBHelper.SaveBulkDisputeMaster(BulkDisputeMaster);
                responseParameter.Success = (SuccessEnum)ErrorCodes.None;

                // Keeps one cache entry per master id; an existing entry is replaced by this
                // instance so the job sees the new Sent status.
                if(!CacheManager.Instance.BulkDisputeMasterList.Any(x => x.Id == BulkDisputeMaster.Id))
                {
                    CacheManager.Instance.BulkDisputeMasterList.Add(BulkDisputeMaster);
                }
                else
                {
                    var item = CacheManager.Instance.BulkDisputeMasterList.FirstOrDefault(x => x.Id == BulkDisputeMaster.Id);
                    CacheManager.Instance.BulkDisputeMasterList.Remove(item);
                    CacheManager.Instance.BulkDisputeMasterList.Add(BulkDisputeMaster);
                }
                        
                // Hangfire records the method and its argument values when the job is enqueued and
                // calls the static method later on a worker, so everything the job uses is passed
                // explicitly rather than read from instance fields.
                BackgroundJob.Enqueue(() => HandleSaveBulkDispute(BulkDisputeDetailsList, BulkDisputeMaster, requestParameter, serviceLogs, bankId, decimalFraction));
            }
            catch(Exception ex)
            {
                // A failure while saving, caching or enqueuing marks the master Error and is
                // logged, not rethrown; Success may already be set on the response by then.
                BulkDisputeMaster.Status = (int)BulkDisputeMasterStatus.Error;
                BulkDisputeMaster.LastUpdateDate = DateTime.Now;
                BulkDisputeMasterDBHelper.SaveBulkDisputeMaster(BulkDisputeMaster);
                LogManager.LogException(ex.Message, ex);
            }            
        }

        public static void HandleSaveBulkDispute(List<BulkDisputeDetails> BulkDisputeDetailsList, BulkDisputeMaster BulkDisputeMaster,
            T requestParameter, StringBuilder serviceLogs, long bankId, int decimalFraction)
        {
            try
            {
                serviceLogs.AppendLine($"--- Start Task SaveBulkDispute BulkDisputeMasterId:{requestParameter.BulkDisputeMasterId} - Date {DateTime.Now}");
                BulkDisputeMaster tempBulkDisputeMaster = null;
                // Rows still Initial or marked Invalid are skipped; every other row is sent,
                // including rows left Failed by an earlier run.
                foreach (var item in BulkDisputeDetailsList.Where(x => x.Status != (int)BulkDisputeDetailsStatus.Invalid && x.Status != (int)BulkDisputeDetailsStatus.Initial))
                {
                    try
                    {
                        // Re-read for each row so that a change to the cached master's status
                        // takes effect between rows.
                        tempBulkDisputeMaster = CacheManager.Instance.BulkDisputeMasterList.FirstOrDefault(x => x.Id == BulkDisputeMaster.Id);
                        // If the cache entry is missing, the lookup yields null and the loop
                        // breaks, which leaves tempBulkDisputeMaster null and skips the final
                        // status step.
                        if(tempBulkDisputeMaster?.Status == (int)BulkDisputeMasterStatus.Sent)
                        {
                            item.LastUpdateDate = DateTime.Now;
                            // The row is stored as Sent before the transaction call, so a row
                            // interrupted mid-call stays Sent in the database.
                            item.Status = (int)BulkDisputeDetailsStatus.Sent;
                            BulkDisputeDetailsDBHelper.SaveBulkDisputeDetails(item);
                            DebitCreditTransaction disputeService = new DebitCreditTransaction();
                            disputeService.IsBackgroundTask = true;
                            var disputeDC = new DebitCreditTransactionReq();
                            disputeDC.SessionId = requestParameter.SessionId;
                            disputeDC.AuditLogSessionId = requestParameter.AuditLogSessionId;
                            disputeDC.CurrentUserId = Convert.ToInt32(BulkDisputeMaster.UserId);
                            var bankConfig = CacheManager.Instance.GetBankConfiguration(BulkDisputeMaster.BankId);
                            try
                            {                             
                                // A row whose fields cannot be converted is stored as Failed with
                                // the exception text, and the loop moves to the next row without
                                // calling the transaction service.
                                ComposeRequest(disputeDC, item, bankId, decimalFraction);
                            }
                            catch (Exception ex)
                            {
                                item.LastUpdateDate = DateTime.Now;
                                item.Status = (int)BulkDisputeDetailsStatus.Failed;
                                item.InsertionMessage = ex.Message;
                                BulkDisputeDetailsDBHelper.SaveBulkDisputeDetails(item);
                                continue;
                            }
                            SendDispute(disputeService, disputeDC, item);
                        }
                        else
                        {
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any other failure on a row marks the whole master Error and drops it
                        // from the cache; the next row then finds no entry and breaks with
                        // tempBulkDisputeMaster null, so the Error status is not overwritten
                        // below.
                        BulkDisputeMaster.Status = (int)BulkDisputeMasterStatus.Error;
                        BulkDisputeMaster.LastUpdateDate = DateTime.Now;
                        BulkDisputeMasterDBHelper.SaveBulkDisputeMaster(BulkDisputeMaster);
                        if (CacheManager.Instance.BulkDisputeMasterList.Any(x => x.Id == BulkDisputeMaster.Id))
                        {
                            tempBulkDisputeMaster = CacheManager.Instance.BulkDisputeMasterList.FirstOrDefault(x => x.Id == BulkDisputeMaster.Id);
                            CacheManager.Instance.BulkDisputeMasterList.Remove(tempBulkDisputeMaster);
                        }

                        LogManager.LogException(ex, Convert.ToInt64(0));
                    }
                }
				
				//Till now, some of the Bulk Dispute Details may not have got processed. Therefore we need to check if they all got processed or not, 
				//before updating the status of the BulkDisputeMaster.
                if(tempBulkDisputeMaster != null)
                {
                    var bulkDisputeDetailsList = BulkDisputeDetailsDBHelper.GetBulkDisputeDetailsByBulkDisputeMasterId(BulkDisputeMaster.Id);

                    // Counts come from the database rather than the in-memory list. With
                    // RecordsCount 5, five Failed rows give Finished, five Successful rows give
                    // Completed, and a mix such as 3 Successful and 2 Failed gives Failed.
                    if (bulkDisputeDetailsList.Any() && bulkDisputeDetailsList.Count(x => x.Status == (int)BulkDisputeDetailsStatus.Failed) == BulkDisputeMaster.RecordsCount)
                    {
                        BulkDisputeMaster.Status = (int)BulkDisputeMasterStatus.Finished;
                    }
                    else
                    {
                        BulkDisputeMaster.Status = bulkDisputeDetailsList.Count(x => x.Status == (int)BulkDisputeDetailsStatus.Successful) == BulkDisputeMaster.RecordsCount ? (int)BulkDisputeMasterStatus.Completed : (int)BulkDisputeMasterStatus.Failed;
                    }

                    BulkDisputeMaster.LastUpdateDate = DateTime.Now;
                    BulkDisputeMasterDBHelper.SaveBulkDisputeMaster(BulkDisputeMaster);
                    // Removing the entry after the final status is saved takes this master out of
                    // the cache.
                    if (CacheManager.Instance.BulkDisputeMasterList.Any(x => x.Id == BulkDisputeMaster.Id))
                    {
                        tempBulkDisputeMaster = CacheManager.Instance.BulkDisputeMasterList.FirstOrDefault(x => x.Id == BulkDisputeMaster.Id);
                        CacheManager.Instance.BulkDisputeMasterList.Remove(tempBulkDisputeMaster);
                    }
                }

                serviceLogs.AppendLine($"--- End Task SaveBulkDispute BulkDisputeMasterId:{requestParameter.BulkDisputeMasterId} - Date {DateTime.Now}");
                serviceLogs.AppendLine($"--- End Execute BulkDisputeMasterId:{requestParameter.BulkDisputeMasterId} - Date {DateTime.Now}");
                LogManager.LogMessage(serviceLogs, "SaveBulkDispute");
            }
            catch (Exception ex)
            {
                // Logs the exception and rethrows it so the job itself ends in failure; rows and
                // master keep whatever status was last saved.
                LogManager.LogException(ex, Convert.ToInt64(0));
                throw ex;
            }
        }

        private static void ComposeRequest(DebitCreditTransactionReq req, BulkDisputeDetails item, long bankId, int decimalFraction)
        {
            req.BankId = bankId;
            // A value that Convert.ToInt32 cannot turn into an int throws here, and
            // HandleSaveBulkDispute then records the row as Failed.
            req.MerchantRefId = Convert.ToInt32(item.MerchantRefId);
            // The amount is converted by AmountConverter using the decimal fraction found in
            // Execute.
            req.AmountTxn = AmountConverter.ConvertFromPiaster(Convert.ToInt32(item.Amount), decimalFraction);
            req.Reason = item.Reason;
            // IsCredit true maps to Approved; false or null maps to Reject.
            req.TransactionAction = (item.IsCredit == true ? TransactionAction.Approved : TransactionAction.Reject);
        }
        /// <summary>
        /// Runs the transaction operation for one row and stores the outcome on it. A success gives
        /// Successful with the returned pipeline id; otherwise the row is Failed with the error
        /// ticket and errors, a no-response message, or a connection message if the call throws.
        /// </summary>
        private static void SendDispute(DebitCreditTransaction disputeService, DebitCreditTransactionReq req, BulkDisputeDetails item)
        {
            try
            {
                var disputeRes = disputeService.ExecuteOperation(req);
                // A null response counts as a failure, as does any success code other than None.
                if (disputeRes != null && disputeRes.Success == (SuccessEnum)ErrorCodes.None)
                {
                    item.InsertionMessage = "Approval Pipeline Id: " + disputeRes.PipelineId;
                    item.ApprovalId = disputeRes.PipelineId;
                    item.Status = (int)BulkDisputeDetailsStatus.Successful;
                    CountSaved = CountSaved + 1;
                }
                else
                {
                    if (disputeRes != null)
                    {
                        item.InsertionMessage = "Error Ticket Id: " + disputeRes.ErrorTicket + " Errors: " + string.Join(".", disputeRes.Errors);
                    }
                    else
                    {
                        item.InsertionMessage = "Can't connect to save merchant service.";
                    }

                    item.Status = (int)BulkDisputeDetailsStatus.Failed;
                }
                item.LastUpdateDate = DateTime.Now;
                BulkDisputeDetailsDBHelper.SaveBulkDisputeDetails(item);
            }
            catch (Exception)
            {
                // In this path the row is saved without updating LastUpdateDate.
                item.InsertionMessage = "Can't connect to send Dispute.";
                item.Status = (int)BulkDisputeDetailsStatus.Failed;
                BulkDisputeDetailsDBHelper.SaveBulkDisputeDetails(item);
            }
        }

    }
}
