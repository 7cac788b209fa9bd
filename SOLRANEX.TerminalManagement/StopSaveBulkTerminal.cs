namespace SOLRANEX.TerminalManagement
{
    using Common.Constants;
    using Common.DbPropertyLayer;
    using Common.Exceptions;
    using Common.Message.TerminalMessages;
    using Framework.Core;
    using Framework.Definitions;
    using Framework.Definitions.Transform;
    using Framework.Manager;
    using SOLRANEX.DBHelper;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The Request/Response wrapper class that processes the update the status of bulk terminal master as stopped by request
    /// </summary>
    public class StopSaveBulkTerminal : StopSaveBulkTerminal<StopSaveBulkTerminalReq, StopSaveBulkTerminalRes>
    {
    }

    /// <summary>
    /// The request / response transform class that processes the stop bulk process to update bulk terminal master
    /// </summary>
    /// <typeparam name="T">Represents the transform requests that are passed into the Process method, these object we be passed to the relevant methods that does the transaction</typeparam>
    /// <typeparam name="R">Defines the transform response to the caller side.The values assigned to this object will be deserialized and passed to the caller side</typeparam>
    public class StopSaveBulkTerminal<T, R> : TransformOperationBase<T, R>
               where T : StopSaveBulkTerminalReq, new()
               where R : StopSaveBulkTerminalRes, new()
    {
        private BulkTerminalMaster BulkTerminalMaster { get; set; }

        /// <summary>
        /// The master loaded here is kept in BulkTerminalMaster for Execute, so validation must run
        /// first.
        /// </summary>
        protected override void ValidateRequest(T requestParameter)
        {
            // Ids of zero or below are rejected before any database lookup.
            if (requestParameter.BulkTerminalMasterId <= 0)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }

            this.BulkTerminalMaster = BulkTerminalMasterDBHelper.GetBulkTerminalMaster(requestParameter.BulkTerminalMasterId);
            BulkTerminalMaster checkBulkTerminalMaster = this.BulkTerminalMaster;
            if (checkBulkTerminalMaster == null)
            {
                throw new SOLRANEXSystemException("Bulk Terminal Master File not Found");
            }

            // Only the user who owns the bulk file may stop it.
            if (this.BulkTerminalMaster != null && this.BulkTerminalMaster.UserId != this.profile.UserId)
            {
                throw new SOLRANEXSystemException("User unAuthorized to save this bulk Terminal file");
            }

            // Only a file that is INPROCESS can be stopped. A null status passes this check.
            if (this.BulkTerminalMaster != null && this.BulkTerminalMaster.Status != (int)BulkTerminalMasterStatus.INPROCESS)
            {
                if (this.BulkTerminalMaster.Status != null)
                    throw new SOLRANEXSystemException("This file is not enabled to stop execution, Current status " + ((BulkTerminalMasterStatus)this.BulkTerminalMaster.Status.Value).ToString());
            }
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            // A file counts as running only while it is in the cached BulkTerminalMasterList. If
            // it is absent, the caller gets a failure response instead of an exception.
            var bulkTerminalMaster = CacheManager.Instance.BulkTerminalMasterList.Any(x => x.Id == BulkTerminalMaster.Id);
            if (!bulkTerminalMaster)
            {
                responseParameter.Errors = new List<string>();
                responseParameter.Errors.Add("This file execution already stopped before");
                responseParameter.Success = SuccessEnum.Failure;
                return;
            }
            else
            {
                // The stopped status is saved to the database before the cache entry is changed.
                this.BulkTerminalMaster.Status = (int)BulkTerminalMasterStatus.STOPPED;
                this.BulkTerminalMaster.UpdateDate = DateTime.Now;
                BulkTerminalMasterDBHelper.SaveBulkTerminalMaster(this.BulkTerminalMaster);

                //update in cache BulkTerminalMaster List
                var mBulktermianllMaster = CacheManager.Instance.BulkTerminalMasterList.FirstOrDefault(x => x.Id == this.BulkTerminalMaster.Id);
                // The cached entry is swapped for the updated instance, so the cache holds the
                // STOPPED status from here on.
                CacheManager.Instance.BulkTerminalMasterList.Remove(mBulktermianllMaster);
                CacheManager.Instance.BulkTerminalMasterList.Add(this.BulkTerminalMaster);
            }
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
