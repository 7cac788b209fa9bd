using Common.Constants;
using Common.Exceptions;
using Common.Message.MoMoPayManagement;
using SOLRANEX.DBHelper;

namespace Framework.Core
{
    /// <summary>
    /// A MoMo Pay account (its number) that forgot its password: MoMo Pay is asked to have the merchant authorize the reset
    /// (MoMoPayAuthorization); on MoMo Pay's callback MoMoPayAuthorizeForResetPassword keeps who authorized it, and
    /// MoMoPayResetPassword sets the new password
    /// </summary>
    public class MoMoPayAuthorizeForResetPasswordService : MerchantAppOperationBase<MoMoPayResetPasswordReq, MoMoPayResetPasswordRes>
    {
        /// <summary>
        /// Works without a terminal, since only the MoMo Pay number is known.
        /// </summary>
        protected override bool WithoutTerminal { get { return true; } }

        protected override void CheckRequiredFields(MoMoPayResetPasswordReq requestParameter)
        {
            Require(requestParameter.MobileNumber, MwServerConstants.MobileNumber);
        }

        protected override void ExecuteInternal(MoMoPayResetPasswordReq requestParameter, MoMoPayResetPasswordRes responseParameter)
        {
            // The user is read only when a merchant owns the number, and its user name must equal
            // that number.
            var merchant = MerchantDBHelper.GetMerchantByMoMoPayMobileNumber(requestParameter.MobileNumber);
            var user = merchant == null ? null : UserProfileDBHelper.GetUserProfileByUserName(requestParameter.MobileNumber);
            // An unknown number, a deleted user and another merchant's user all get the same
            // message.
            if (user == null || user.IsDeleted || user.MerchantRefId != merchant.MerchantRefId)
            {
                throw new SOLRANEXBusinessException(UserModuleConstants.InvalidUserNameOrEmailOrMobileWhenForgotPassword);
            }
            // The client passes this reference back as ReferenceId when it sets the new password.
            responseParameter.ReferenceId = MoMoPayAuthorization.Ask(merchant, requestParameter.MobileNumber, MOMOPayConstants.MOMOPayCallBackType.AuthorizeResetPassword,
                requestParameter.BaseURL, requestParameter.CallBackURL, requestParameter.FBToken).ToString();
            responseParameter.Success = true;
        }
    }
}
