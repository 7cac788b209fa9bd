/*
 * Serves the IPWMS contract by handing every call to the inherited ExecuteOperation, which creates
 * a fresh operation object of the named type and returns its response unchanged. The class holds
 * no fields, so each method here only chooses the operation, request and response types; the
 * behaviour lives in those operation classes.
 */
using Common.Message.PWMSMessages;
using Framework.Interfaces;
using SOLRANEX.PWMSManagement;
using SOLRANEX.Services.Interfaces.PWMS;
using System.ServiceModel;

namespace SOLRANEX.Services.PWMS
{
    public class PWMSService : SOLRANEXCubeServiceBase, IPWMS
    {

       #region IPWMS Members

        public WalletTrxnRes ExecuteWallet(WalletTrxnReq request)
        {
            // Request and response types must derive from CubeRequestBase and CubeResponseBase to
            // meet the base method's constraints.
            return this.ExecuteOperation<ExecuteWallet, WalletTrxnReq, WalletTrxnRes>(request);
        }

        public UnregisterWalletMerchantRes UnregisterMerchant(UnregisterWalletMerchantReq request)
        {
            return this.ExecuteOperation<UnregisterMerchant, UnregisterWalletMerchantReq, UnregisterWalletMerchantRes>(request);
        }

        public CheckMerchantLimitRes CheckMerchantLimit(CheckMerchantLimitReq request)
        {
            return this.ExecuteOperation<CheckMerchantLimit, CheckMerchantLimitReq, CheckMerchantLimitRes>(request);
        }

        public PushNotificationRes PushNotification(PushNotificationReq request)
        {
            return this.ExecuteOperation<PushNotification, PushNotificationReq, PushNotificationRes>(request);
        }

        public ValidatePasswordRes ValidatePassword(ValidatePasswordReq request)
        {
            return this.ExecuteOperation<ValidatePassword, ValidatePasswordReq, ValidatePasswordRes>(request);
        }

        #endregion
    }
}
