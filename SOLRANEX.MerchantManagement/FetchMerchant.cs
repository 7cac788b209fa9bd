/*
 * Binds the generic FetchMerchant operation to FetchMerchantReq and FetchMerchantRes.
 */
using Common.Message.MerchantMessages;

namespace SOLRANEX.MerchantManagement
{
    public class FetchMerchant : FetchMerchant<FetchMerchantReq, FetchMerchantRes>
    {
    }
}
