using System.Collections.Generic;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.ApprovalPipelineMessages;
using Framework.Core;
using Framework.Definitions.Transform;
using Newtonsoft.Json;

namespace SOLRANEX.ApprovalPipelineManagement
{
    /// <summary>
    /// The operation that an approval pipeline row's OperationType names (the PipelineOperation its maker's request was submitted
    /// under: TransformOperationBase.SaveApprovalPipeline, RegisterMerchant, YallaBill's SaveMerchant), and its request type, which
    /// the row's SerializedRequest (the request as Json.NET wrote it) is read back as
    /// </summary>
    public abstract class PipelineRequestRunner
    {
        private static readonly Dictionary<int, PipelineRequestRunner> Runners = new Dictionary<int, PipelineRequestRunner>
        {
            { (int)PipelineOperations.UserProfile, new PipelineRequestRunner<SOLRANEX.UserManagement.SaveUser, Common.Message.UserMessages.SaveUserReq, Common.Message.UserMessages.SaveUserRes>() },
            { (int)PipelineOperations.None, new PipelineRequestRunner<SOLRANEX.MerchantManagement.SaveMerchant, Common.Message.MerchantMessages.SaveMerchantReq, Common.Message.MerchantMessages.SaveMerchantRes>() },
            { (int)PipelineOperations.DebitCreditMerchant, new PipelineRequestRunner<SOLRANEX.TransactionManagement.DebitCreditTransaction, Common.Message.TransactionMessages.DebitCreditTransactionReq, Common.Message.TransactionMessages.DebitCreditTransactionRes>() },
        };

        /// <summary>
        /// The runner of the operation type, null for one that no operation submits
        /// </summary>
        public static PipelineRequestRunner For(int operationType)
        {
            PipelineRequestRunner runner;
            return Runners.TryGetValue(operationType, out runner) ? runner : null;
        }

        /// <summary>
        /// Whether the checker has the approval permission that the operation asks of this request (CheckUserPermisionToApproval)
        /// </summary>
        public abstract bool CanApprove(ApprovalPipeline row, UserProfile checker);

        /// <summary>
        /// The changes of the stored request, as the operation lists them when it is submitted
        /// </summary>
        public abstract List<DataAudit> GetChanges(ApprovalPipeline row);

        /// <summary>
        /// The stored request run by the operation for the checker
        /// </summary>
        public abstract TransformResponseBase Run(ApprovalPipeline row, UserProfile checker, string sessionId, bool isBackgroundTask);
    }

    public class PipelineRequestRunner<O, T, R> : PipelineRequestRunner
        where O : TransformOperationBase<T, R>, new()
        where T : TransformRequestBase, new()
        where R : TransformResponseBase, new()
    {
        private static T StoredRequest(ApprovalPipeline row)
        {
            return string.IsNullOrWhiteSpace(row.SerializedRequest) ? new T() : JsonConvert.DeserializeObject<T>(row.SerializedRequest);
        }

        public override bool CanApprove(ApprovalPipeline row, UserProfile checker)
        {
            var operation = new O();
            operation.FillPipelineData(StoredRequest(row));
            return operation.CheckUserPermisionToApproval(checker);
        }

        public override List<DataAudit> GetChanges(ApprovalPipeline row)
        {
            var request = StoredRequest(row);
            var operation = new O();
            operation.FillPipelineData(request);
            operation.FillCurrentDataForAudit(request);
            return operation.GetChangingForAudit(request, false, row.BankId);
        }

        public override TransformResponseBase Run(ApprovalPipeline row, UserProfile checker, string sessionId, bool isBackgroundTask)
        {
            var request = StoredRequest(row);
            request.CurrentUserId = checker.UserId;
            request.SessionId = sessionId;
            request.CurrentUserBankId = checker.BankId;
            return new O { IsBackgroundTask = isBackgroundTask }.ExecuteOperation(request);
        }
    }
}
