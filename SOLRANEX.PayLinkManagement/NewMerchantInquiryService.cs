using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using Newtonsoft.Json.Linq;
using SOLRANEX.DBHelper;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// Where a merchant registration (RegisterMerchant) of the request merchant's bank stands in the approval pipeline: submitted,
    /// approved or rejected, with the merchant id and name it registers
    /// </summary>
    public class NewMerchantInquiryService : MerchantAppOperationBase<NewMerchantInquiryReq, NewMerchantInquiryRes>
    {
        protected override void ExecuteInternal(NewMerchantInquiryReq requestParameter, NewMerchantInquiryRes responseParameter)
        {
            var registration = ApprovalPipelineDBHelper.GetApprovalPipeline(requestParameter.PipelineId);
            if (registration == null || registration.BankId != bankId || registration.OperationType != (int)OperationTypeEnum.MERCHANT)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }
            responseParameter.Status = registration.Status;
            responseParameter.StatusName = ((PipelineStatus)registration.Status).ToString();
            var merchant = JObject.Parse(registration.SerializedRequest)["Merchant"];
            responseParameter.MerchantId = (string)merchant?["MerchantId"];
            responseParameter.MerchantName = (string)merchant?["MerchantName"];
            responseParameter.Success = true;
        }
    }
}
