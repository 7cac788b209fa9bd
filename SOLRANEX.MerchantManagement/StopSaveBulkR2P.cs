/*
 * Stops a running bulk R2P upload. ValidateRequest loads the BulkR2PMaster record, checks that the
 * calling user owns it, and accepts only an unset or InProgress status. Status values are read and
 * written through the BulkMerchantMasterStatus enum. Execute requires the record to still be in
 * CacheManager's BulkR2PMasterList. It then marks the record StopExecuting, persists it, and puts
 * the updated object into the cache. The record loaded during validation is held in a property and
 * reused by Execute, so validation must run first.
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
    public class StopSaveBulkR2P
       : StopSaveBulkR2P<StopSaveBulkR2PReq, StopSaveBulkR2PRes>
    { }

    public class StopSaveBulkR2P<T, R>
     : TransformOperationBase<T, R> where T : StopSaveBulkR2PReq, new() where R : StopSaveBulkR2PRes, new()
    {
        /// <summary>
        /// Filled by ValidateRequest and read by Execute; null before validation.
        /// </summary>
        private BulkR2PMaster BulkR2PMaster { get; set; }

        protected override void ValidateRequest(T requestParameter)
        {
            if (requestParameter.BulkR2PMasterId <= 0)
            {

                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);

            }

            BulkR2PMaster = BulkR2PMasterDBHelper.GetBulkR2PMaster(requestParameter.BulkR2PMasterId);


            if (BulkR2PMaster == null)
            {

                throw new SOLRANEXSystemException("Bulk R2P Master File not Found");

            }

            // Compares the file's owner with the UserId of the base class's profile.
            if (BulkR2PMaster != null && (BulkR2PMaster.UserId != profile.UserId))
            {

                throw new SOLRANEXSystemException("User unAuthorized to save this bulk R2P file");

            }
            // A null Status is allowed through; any other status besides InProgress throws, naming
            // that status.
            if (BulkR2PMaster != null && BulkR2PMaster.Status.HasValue && BulkR2PMaster.Status != (int)BulkMerchantMasterStatus.InProgress)
            {

                throw new SOLRANEXSystemException("This file is not enabled to stop execution, Current status " + ((BulkMerchantMasterStatus)BulkR2PMaster.Status.Value).ToString());

            }

        }

        protected override void Execute(T requestParameter, R responseParameter)
        {

            // Absence from the cache means the run has already stopped; this returns Failure with
            // an error and skips the database write.
            if (!CacheManager.Instance.BulkR2PMasterList.Any(x => x.Id == BulkR2PMaster.Id))
            {
                responseParameter.Errors = new List<string>();
                responseParameter.Errors.Add("This file execution already stopped before");
                responseParameter.Success = SuccessEnum.Failure;
                return;
            }

            // The status is persisted first, then the cache is updated, so a failed save leaves
            // the cache unchanged.
            BulkR2PMaster.Status = (int)BulkMerchantMasterStatus.StopExecuting;
            BulkR2PMaster.UpdateDate = DateTime.Now;
            BulkR2PMasterDBHelper.SaveBulkR2PMaster(BulkR2PMaster);


            // Removes the cached object with the same Id and adds the updated one in its place.
            BulkR2PMaster bulkMasterFile = CacheManager.Instance.BulkR2PMasterList.FirstOrDefault(x => x.Id == BulkR2PMaster.Id);
            CacheManager.Instance.BulkR2PMasterList.Remove(bulkMasterFile);
            CacheManager.Instance.BulkR2PMasterList.Add(BulkR2PMaster);




            responseParameter.Success = SuccessEnum.Success;
        }



    }

}
