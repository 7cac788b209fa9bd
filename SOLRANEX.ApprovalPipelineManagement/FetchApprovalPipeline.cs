using System.Collections.Generic;
using Common.Constants;
using Common.Exceptions;
using Common.Message.ApprovalPipelineMessages;
using Framework.Core;
using Framework.Definitions;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;

namespace SOLRANEX.ApprovalPipelineManagement
{
    public class FetchApprovalPipeline : FetchApprovalPipeline<FetchApprovalPipelineReq, FetchApprovalPipelineRes>
    {
    }

    /// <summary>
    /// A pipeline row of the user's bank with its changes: those its maker's operation listed when it was submitted, else
    /// those of its stored request as its operation lists them
    /// </summary>
    public class FetchApprovalPipeline<T, R> : TransformOperationBase<T, R>
        where T : FetchApprovalPipelineReq, new()
        where R : FetchApprovalPipelineRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            var row = ApprovalPipelineDBHelper.GetApprovalPipeline(requestParameter.Id);
            if (row == null || (profile.BankId.HasValue && profile.BankId.Value != row.BankId))
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }
            responseParameter.ApprovalPipeline = row;
            var runner = PipelineRequestRunner.For(row.OperationType);
            responseParameter.DataAudit = !string.IsNullOrWhiteSpace(row.OldDataUpdateSerialized) ? JsonConvert.DeserializeObject<List<DataAudit>>(row.OldDataUpdateSerialized)
                : runner != null ? runner.GetChanges(row) : new List<DataAudit>();
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
