/*
 * Merchant exceptional lookup as an operation. The request object goes unchanged to
 * MerchantDBHelper.GetMerchantExceptional, that result becomes the response list, and Success is
 * set. No validation or filtering happens here.
 */
using Common.Constants;
using Common.Message.MerchantMessages;
using Framework.Core;
using SOLRANEX.DBHelper;
namespace SOLRANEX.MerchantManagement
{
    public class GetMerchantExceptional : GetMerchantExceptional<GetMerchantExceptionalReq, GetMerchantExceptionalRes>
    {
    }

    public class GetMerchantExceptional<T, R> : TransformOperationBase<T, R>
        where T : GetMerchantExceptionalReq, new() where R : GetMerchantExceptionalRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.MerchantExceptionals = MerchantDBHelper.GetMerchantExceptional(requestParameter);
            // Success is set unconditionally, so an empty or null result still reports success.
            responseParameter.Success = Framework.Definitions.SuccessEnum.Successful;
        }
    }
}
