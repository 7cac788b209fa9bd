/*
 * Stops a bulk refund run. ValidateRequest loads the BulkRefundMaster record, requires the calling
 * user to own it, and accepts an unset, InProgress or ExecutionError status. Unlike a plain
 * InProgress check, this also lets a run that hit an execution error be stopped. Execute requires
 * the record to still be in the cached BulkRefundMasterList. It then sets StopExecuting, saves the
 * record, and replaces the cached copy. The record loaded in ValidateRequest is stored in a
 * property that Execute uses, so the two must run in that order on one instance.
 */
using SOLRANEX.DBHelper;
using System;
using System.Collections.Generic;
using System.Linq;

using Common.Message.MerchantMessages;
using Framework.Definitions.Transform;
using Framework.Core;
using SOLRANEX.DBHelper;

using Common.DbPropertyLayer;

using Framework.Manager;
using Common.Exceptions;
using Common.Constants;



namespace SOLRANEX.MerchantManagement
{
    public class StopSaveBulkRefund
       : StopSaveBulkRefund<StopSaveBulkRefundReq, StopSaveBulkRefundRes>
    { }

    public class StopSaveBulkRefund<T, R>
     : TransformOperationBase<T, R> where T : StopSaveBulkRefundReq, new() where R : StopSaveBulkRefundRes, new()
    {
        /// <summary>
        /// Holds the record loaded by ValidateRequest for use in Execute.
        /// </summary>
        private BulkRefundMaster BulkRefundMaster { get; set; }

        protected override void ValidateRequest(T requestParameter)
        {
            if (requestParameter.BulkRefundMasterId <= 0)
            {

                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);

            }

            BulkRefundMaster = BulkRefundMasterDBHelper.GetBulkRefundMaster(requestParameter.BulkRefundMasterId);


            if (BulkRefundMaster == null)
            {

                throw new SOLRANEXSystemException("Bulk Refund Master File not Found");

            }

            // Only the user recorded on the file, compared with profile.UserId, may stop it.
            if (BulkRefundMaster != null && (BulkRefundMaster.UserId != profile.UserId))
            {

                throw new SOLRANEXSystemException("User unAuthorized to save this bulk Refund file");

            }
            // Passes when Status is null, InProgress or ExecutionError; any other set status
            // throws with its enum name in the message.
            if (BulkRefundMaster != null && BulkRefundMaster.Status.HasValue && (BulkRefundMaster.Status != (int)BulkMerchantMasterStatus.InProgress
                && BulkRefundMaster.Status != (int)BulkMerchantMasterStatus.ExecutionError))
            {

                throw new SOLRANEXSystemException("This file is not enabled to stop execution, Current status " + ((BulkMerchantMasterStatus)BulkRefundMaster.Status.Value).ToString());

            }

        }

        protected override void Execute(T requestParameter, R responseParameter)
        {

            // A file no longer in the cache is treated as already stopped and returns Failure with
            // one error, without saving.
            if (!CacheManager.Instance.BulkRefundMasterList.Any(x => x.Id == BulkRefundMaster.Id))
            {
                responseParameter.Errors = new List<string>();
                responseParameter.Errors.Add("This file execution already stopped before");
                responseParameter.Success = SuccessEnum.Failure;
                return;
            }

            // Saved to the database before the cache is changed; if the save throws, the cache
            // still holds the old object.
            BulkRefundMaster.Status = (int)BulkMerchantMasterStatus.StopExecuting;
            BulkRefundMaster.UpdateDate = DateTime.Now;
            BulkRefundMasterDBHelper.SaveBulkRefundMaster(BulkRefundMaster);


            // Swaps the cached object that has the same Id for the updated instance.
            BulkRefundMaster bulkMasterFile = CacheManager.Instance.BulkRefundMasterList.FirstOrDefault(x => x.Id == BulkRefundMaster.Id);
            CacheManager.Instance.BulkRefundMasterList.Remove(bulkMasterFile);
            CacheManager.Instance.BulkRefundMasterList.Add(BulkRefundMaster);




            responseParameter.Success = SuccessEnum.Success;
        }



    }

}
