/*
 * Exposes the IMerchantRegister contract through YallaBillExtServiceBase rather than
 * YallaBillServiceBase, so RegisterMerchantReq and RegisterMerchantRes must derive from the Ext
 * request and response bases; the call runs a new RegisterMerchant operation.
 */
using Framework.Definitions.YallaBill;
using Framework.Interfaces;
using SOLRANEX.YallaBillManagement;
using Common.Message.YallaBillMessages;
using SOLRANEX.Services.Interfaces.YallaBill;
using System.ServiceModel;

namespace SOLRANEX.Services.YallaBill
{
    public class MerchantRegisterService : YallaBillExtServiceBase, IMerchantRegister
    {
        #region IMerchant Members

        public RegisterMerchantRes RegisterMerchant(RegisterMerchantReq request)
        {
            return ExecuteOperation<RegisterMerchant, RegisterMerchantReq, RegisterMerchantRes>(request);
        }

        #endregion
    }
}
