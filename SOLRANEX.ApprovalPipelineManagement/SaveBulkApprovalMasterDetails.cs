/*
 * Stores an uploaded bulk approval file for later processing. ValidateRequest requires at least
 * one row, each non-null, with a positive PipelineId and a decision of Approved or Rejected.
 * Execute saves a New master record stamped with the caller's bank and user, then saves every row
 * as a New detail of that master. No decision is applied here: SaveBulkApprovalPipeline later
 * picks up the master and its New rows.
 */
using System;
using System.Linq;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.ApprovalPipelineMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.ApprovalPipelineManagement
{
    public class SaveBulkApprovalMasterDetails : SaveBulkApprovalMasterDetails<SaveBulkApprovalMasterDetailsReq, SaveBulkApprovalMasterDetailsRes>
    {
    }

    /// <summary>
    /// Stores a bulk approval file of the user's bank: its rows, each a pipeline row and the decision on it, wait for SaveBulkApproval
    /// </summary>
    public class SaveBulkApprovalMasterDetails<T, R> : TransformOperationBase<T, R>
        where T : SaveBulkApprovalMasterDetailsReq, new()
        where R : SaveBulkApprovalMasterDetailsRes, new()
    {
        protected override void ValidateRequest(T requestParameter)
        {
            // One bad row rejects the whole file, for example a row with PipelineId 0 or with any
            // status other than Approved or Rejected.
            if (requestParameter.BulkApprovalDetails == null || !requestParameter.BulkApprovalDetails.Any() || requestParameter.BulkApprovalDetails.Any(d => d == null || d.PipelineId <= 0
                || (d.ApprovalStatus != (int)PipelineStatus.Approved && d.ApprovalStatus != (int)PipelineStatus.Rejected)))
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            // A caller with no bank gets BankId 0 through GetValueOrDefault. RecordsCount is the
            // number of rows sent, so a file of 40 rows records 40.
            var master = new BulkApprovalMaster
            {
                BankId = profile.BankId.GetValueOrDefault(),
                UserId = profile.UserId,
                FileName = requestParameter.FileName,
                FilePath = requestParameter.FilePath,
                RecordsCount = requestParameter.BulkApprovalDetails.Count,
                Status = (int)BulkApprovalMasterStatus.New,
                CreateDate = DateTime.Now,
                UpdateDate = DateTime.Now
            };
            responseParameter.BulkApprovalMasterId = BulkApprovalMasterDBHelper.SaveBulkApprovalMaster(master);
            foreach (var details in requestParameter.BulkApprovalDetails)
            {
                // Whatever the client sent for Id, Status, Message and the dates is overwritten,
                // so each row is stored as a new, undecided row of this master.
                details.Id = 0;
                details.BulkApprovalMasterId = master.Id;
                details.Status = (int)BulkApprovalDetailsStatus.New;
                details.Message = null;
                details.CreateDate = details.UpdateDate = DateTime.Now;
                BulkApprovalDetailsDBHelper.SaveBulkApprovalDetails(details);
            }
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
