/*
 * Exposes the generic GetMerchantMDRData operation bound to the merchant exceptional request and
 * response types.
 */
using Common.Exceptions;
using Common.Message.MerchantMessages;
using SOLRANEX.MerchantManagement;
using Framework.Core;
using SOLRANEX.DBHelper;

namespace SOLRANEX.MerchantManagement
{
    public class GetMerchantMDRData : GetMerchantMDRData<GetMerchantExceptionalReq, GetMerchantExceptionalRes>
    { }

}
