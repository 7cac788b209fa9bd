/*
 * Binds the generic SaveMerchant operation to YallaBill's save-merchant request and response
 * types.
 */
using SOLRANEX.MerchantManagement;
using Common.Message.YallaBillMessages;
using Common.DbPropertyLayer;

namespace SOLRANEX.YallaBillManagement
{
    public class SaveMerchant : SaveMerchant<SaveMerchantReq, SaveMerchantRes>
    {
    }
}
