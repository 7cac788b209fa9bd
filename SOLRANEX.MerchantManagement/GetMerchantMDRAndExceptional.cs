/*
 * Combined MDR and exceptional lookup for a merchant. The request is passed as-is to
 * MerchantDBHelper.GetMerchantMDRAndExceptional, the result fills MerchantMDRAndExceptions, and
 * Success is set with no validation.
 */
using Common.Constants;
using Common.Message.MerchantMessages;
using Framework.Core;
using SOLRANEX.DBHelper;
namespace SOLRANEX.MerchantManagement
{
    public class GetMerchantMDRAndExceptional : GetMerchantMDRAndExceptional<GetMerchantMDRAndExceptionReq, GetMerchantMDRAndExceptionRes>
    {
    }

    public class GetMerchantMDRAndExceptional<T, R> : TransformOperationBase<T, R>
        where T : GetMerchantMDRAndExceptionReq, new() where R : GetMerchantMDRAndExceptionRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.MerchantMDRAndExceptions = MerchantDBHelper.GetMerchantMDRAndExceptional(requestParameter);
            // Success does not depend on what the helper returned.
            responseParameter.Success = Framework.Definitions.SuccessEnum.Successful;
        }
    }
}
