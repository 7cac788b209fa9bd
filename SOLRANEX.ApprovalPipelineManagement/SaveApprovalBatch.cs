/*
 * Records a maker's new approval batch. ValidateRequest rejects a missing or empty id list.
 * Execute then drops duplicate ids and checks that every AMS transaction and the optional parent
 * batch exist. It saves the batch header as New, with the current user as maker, and saves one New
 * detail row for each distinct transaction. Nothing is written unless every check passes.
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
    public class SaveApprovalBatch : SaveApprovalBatch<SaveApprovalBatchReq, SaveApprovalBatchRes>
    {
    }

    /// <summary>
    /// A maker's batch of AMS transactions to settle, or to suspect, new (BatchStatus.New) until the manual settlement
    /// (TransactionService.ManualSettlement) approves or rejects it
    /// </summary>
    public class SaveApprovalBatch<T, R> : TransformOperationBase<T, R>
        where T : SaveApprovalBatchReq, new()
        where R : SaveApprovalBatchRes, new()
    {
        protected override void ValidateRequest(T requestParameter)
        {
            // Null and empty lists both fail here, so Execute can count on at least one id.
            if (requestParameter.AMSTransactionIds == null || !requestParameter.AMSTransactionIds.Any())
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Duplicates are dropped so that each transaction gets a single detail row: ids [5, 5,
            // 7] become [5, 7].
            var amsTransactionIds = requestParameter.AMSTransactionIds.Distinct().ToList();
            // One unknown transaction, or a ParentId that names no batch, fails the whole request
            // before anything is saved. Without a ParentId no parent lookup is made.
            if (amsTransactionIds.Any(id => AMSTransactionsDBHelper.GetAMSTransaction(id) == null)
                || (requestParameter.ParentId.HasValue && ApprovalBatchDBHelper.GetApprovalBatch(requestParameter.ParentId.Value) == null))
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }
            var batch = new ApprovalBatch
            {
                IsSettle = requestParameter.IsSettle,
                ParentId = requestParameter.ParentId,
                MakerId = profile.UserId,
                Status = (int)BatchStatus.New,
                UpdateDate = DateTime.Now
            };
            // The id returned by the save goes back to the caller, while the detail rows below
            // link to the batch through batch.ID.
            responseParameter.Id = ApprovalBatchDBHelper.SaveApprovalBatch(batch);
            foreach (var id in amsTransactionIds)
            {
                // Each detail starts with the same New status as its batch.
                ApprovalBatchDetailDBHelper.SaveApprovalBatchDetail(new ApprovalBatchDetail { BatchId = batch.ID, AMSTransactionId = id, StatusId = (int)BatchStatus.New });
            }
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
