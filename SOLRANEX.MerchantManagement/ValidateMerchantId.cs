using Common.Message.MerchantMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.MerchantManagement
{
    /// <summary>
    /// Whether the merchant id is free: no merchant but the one of the request holds it
    /// </summary>
    public class ValidateMerchantId : TransformOperationBase<ValidateMerchantIdReq, ValidateMerchantIdRes>
    {
        protected override void Execute(ValidateMerchantIdReq requestParameter, ValidateMerchantIdRes responseParameter)
        {
            var merchant = MerchantDBHelper.GetMerchantByMerchantId(requestParameter.MerchantId);
            responseParameter.IsValid = merchant == null || merchant.MerchantRefId == requestParameter.MerchantRefId;
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
