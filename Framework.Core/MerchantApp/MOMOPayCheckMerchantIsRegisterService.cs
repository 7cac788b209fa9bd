/*
 * Looks the mobile number up first as a MoMo Pay merchant's number, then as a user name, and
 * answers both flags. The call needs no merchant, terminal or token.
 */
using Common.Constants;
using Common.Message.MoMoPayManagement;
using SOLRANEX.DBHelper;

namespace Framework.Core
{
    /// <summary>
    /// Whether the number is a MoMo Pay merchant's, and whether that merchant has its account (MoMoPayRegisterAccount)
    /// </summary>
    public class MOMOPayCheckMerchantIsRegisterService : MerchantAppOperationBase<MOMOPayCheckMerchantIsRegisterReq, MOMOPayCheckMerchantIsRegisterRes>
    {
        /// <summary>
        /// Anonymous: only the mobile number is checked, so a caller can ask before any account
        /// exists.
        /// </summary>
        protected override bool WithoutTerminal { get { return true; } }

        protected override void CheckRequiredFields(MOMOPayCheckMerchantIsRegisterReq requestParameter)
        {
            Require(requestParameter.MobileNumber, MwServerConstants.MobileNumber);
        }

        protected override void ExecuteInternal(MOMOPayCheckMerchantIsRegisterReq requestParameter, MOMOPayCheckMerchantIsRegisterRes responseParameter)
        {
            var merchant = MerchantDBHelper.GetMerchantByMoMoPayMobileNumber(requestParameter.MobileNumber);
            // The user is read only when a merchant was found, so a user with that name but no
            // MoMo Pay merchant never counts as registered.
            var user = merchant == null ? null : UserProfileDBHelper.GetUserProfileByUserName(requestParameter.MobileNumber);
            responseParameter.IsMoMoPayMerchant = merchant != null;
            // Registered only where the user is not deleted and belongs to that same merchant; a
            // user of that name tied to another merchant answers false.
            responseParameter.IsRegistered = user != null && !user.IsDeleted && user.MerchantRefId == merchant.MerchantRefId;
            responseParameter.Success = true;
        }
    }
}
