/*
 * Stops a running bulk merchant upload. ValidateRequest loads the master record and checks that
 * the calling profile's user owns it and that its status is InProgress or unset. Execute treats
 * presence in the cached BulkMerchantMasterList as "still running". It sets the status to
 * StopExecuting, saves the record, and then replaces the cached entry. The BulkMerchantMaster
 * property carries the loaded record from ValidateRequest into Execute, so Execute relies on
 * validation having already run on the same instance.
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
    public class StopSaveBulkMerchant
       : StopSaveBulkMerchant<StopSaveBulkMerchantReq, StopSaveBulkMerchantRes>
    { }

    public class StopSaveBulkMerchant<T, R>
     : TransformOperationBase<T, R> where T : StopSaveBulkMerchantReq, new() where R : StopSaveBulkMerchantRes, new()
    {
        /// <summary>
        /// Set only by ValidateRequest; it stays null until a record has been loaded.
        /// </summary>
        private BulkMerchantMaster BulkMerchantMaster { get; set; }

        protected override void ValidateRequest(T requestParameter)
        {
            if (requestParameter.BulkMerchantMasterId <= 0)
            {

                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);

            }

            BulkMerchantMaster = BulkMerchantMasterDBHelper.GetBulkMerchantMaster(requestParameter.BulkMerchantMasterId);


            if (BulkMerchantMaster == null)
            {

                throw new SOLRANEXSystemException("Bulk Merchant Master File not Found");

            }

            // profile is the caller's session data from the base class; only the user who owns the
            // file may stop it.
            if (BulkMerchantMaster != null && (BulkMerchantMaster.UserId != profile.UserId))
            {

                throw new SOLRANEXSystemException("User unAuthorized to save this bulk merchant file");

            }
            // A null Status passes this check. Only a set status other than InProgress is
            // rejected, and the message shows the status's enum name.
            if (BulkMerchantMaster != null && BulkMerchantMaster.Status.HasValue && BulkMerchantMaster.Status != (int)BulkMerchantMasterStatus.InProgress)
            {

                throw new SOLRANEXSystemException("This file is not enabled to stop execution, Current status " + ((BulkMerchantMasterStatus)BulkMerchantMaster.Status.Value).ToString());

            }

        }

        protected override void Execute(T requestParameter, R responseParameter)
        {

            // A record that is absent from the cache is reported as already stopped: Failure with
            // one error message, and nothing is written to the database.
            if (!CacheManager.Instance.BulkMerchantMasterList.Any(x => x.Id == BulkMerchantMaster.Id))
            {
                responseParameter.Errors = new List<string>();
                responseParameter.Errors.Add("This file execution already stopped before");
                responseParameter.Success = SuccessEnum.Failure;
                return;
            }


            // The database is saved before the cache is touched, so if the save throws, the cached
            // entry keeps its old state.
            BulkMerchantMaster.Status = (int)BulkMerchantMasterStatus.StopExecuting;
            BulkMerchantMaster.UpdateDate = DateTime.Now;
            BulkMerchantMasterDBHelper.SaveBulkMerchantMaster(BulkMerchantMaster);


            // The cached instance is found by Id and swapped for the updated object, so readers of
            // the cache see StopExecuting.
            BulkMerchantMaster bulkMasterFile = CacheManager.Instance.BulkMerchantMasterList.FirstOrDefault(x => x.Id == BulkMerchantMaster.Id);
            CacheManager.Instance.BulkMerchantMasterList.Remove(bulkMasterFile);
            CacheManager.Instance.BulkMerchantMasterList.Add(BulkMerchantMaster);



            responseParameter.Success = SuccessEnum.Success;
        }



    }

}
