/*
 * Asks HostsDBHelper whether the host described by the request is attached to a merchant and
 * returns the answer in isAttachedToMerchant.
 */
using Common.Message.HostMessages;
using Framework.Core;
using SOLRANEX.DBHelper;

namespace HostModule
{
    public class ValidateHostWithMerchant : ValidateHostWithMerchant<ValidateHostWithMerchantReq, ValidateHostWithMerchantRes>
    {

    }

    public class ValidateHostWithMerchant<T, R> : TransformOperationBase<T, R> 
        where T : ValidateHostWithMerchantReq, new() where R : ValidateHostWithMerchantRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.isAttachedToMerchant = HostsDBHelper.ValidateHostWithMerchant(requestParameter);

        }

       
    }
}
