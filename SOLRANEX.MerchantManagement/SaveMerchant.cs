/*
 * Binds the generic merchant save operation to the standard save messages.
 */
using Common.Message.MerchantMessages;
using Framework.Definitions.Transform;

namespace SOLRANEX.MerchantManagement
{
    public class SaveMerchant : SaveMerchant<SaveMerchantReq, SaveMerchantRes>
    {
    }
}
