/*
 * Classifies an incoming merchant save request for the pipeline and audit handling of the base
 * operation. FillPipelineData resets the pipeline and audit flags, then picks an action (new,
 * update or delete) and a key from the merchant reference id. FillCurrentDataForAuditFromRequest
 * keeps the request as the current audit data. Both methods append timestamped markers to
 * serviceLogs.
 */
using AutoMapper;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.MerchantMessages;
using Framework.Core;
using System;

namespace SOLRANEX.MerchantManagement
{
    public partial class SaveMerchant<T, R> : TransformOperationBase<T, R> where T : SaveMerchantReq, new() where R : SaveMerchantRes, new()
    {
        Merchant currentmerchant = null;
        public Merchant merchantForAudit;
        public Merchant parentMerchant;

        public override void FillPipelineData(T requestParameter)
        {
            serviceLogs.AppendLine($"--- Start FillPipelineData  {requestParameter.Merchant?.MerchantId} - MerchantRefId {requestParameter.Merchant?.MerchantRefId} - Date {DateTime.Now}");
            this.IsAllowPipeline = true;
            this.IsAllowAudit = true;
            this.PipelineOperation = PipelineOperations.None;
            this.PermisionForApproved =PipelineOperations.None;
            // With no merchant, the action, key and audit bank id are left unchanged; only the
            // flags set above are reset.
            if (requestParameter.Merchant != null)
            {
                this.BankIdForAudit = requestParameter.Merchant.BankId;
                // A positive reference id means an existing merchant. For example, MerchantRefId
                // 42 with IsDeleted false gives Update with key "42", and the same id with
                // IsDeleted true gives Delete. A zero or negative id gives New with no key,
                // whatever IsDeleted holds.
                if (requestParameter.Merchant.MerchantRefId > 0 && !requestParameter.Merchant.IsDeleted)
                {
                    this.PipelineAction = PipelineActions.Update;
                    this.PipelineMagicField= requestParameter.Merchant.MerchantRefId.ToString();
                }
                else
                    if (requestParameter.Merchant.MerchantRefId > 0 && requestParameter.Merchant.IsDeleted)
                {
                    this.PipelineAction = PipelineActions.Delete;
                    this.PipelineMagicField = requestParameter.Merchant.MerchantRefId.ToString();
                }
                else
                {
                    this.PipelineAction = PipelineActions.New;
                    this.PipelineMagicField = null;
                }
            }
            serviceLogs.AppendLine($"--- End FillPipelineData  {requestParameter.Merchant?.MerchantId} - MerchantRefId {requestParameter.Merchant?.MerchantRefId} - Date {DateTime.Now}");
        }

        public override void FillCurrentDataForAuditFromRequest(T request)
        {
            // Unlike FillPipelineData, this reads request.Merchant without a null check, so a
            // request without a merchant throws here.
            serviceLogs.AppendLine($"--- Start FillCurrentDataForAuditFromRequest  MerchantId:{request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date {DateTime.Now}");
            this.CurrentDataForAudit = request;
 serviceLogs.AppendLine($"--- Start FillCurrentDataForAuditFromRequest  MerchantId:{request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date {DateTime.Now}");
        }
    }
}
