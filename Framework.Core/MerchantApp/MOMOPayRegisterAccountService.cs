/*
 * Turns a MoMo Pay authorization into a merchant user. The passwords must match, and then the
 * authorization for the reference id is looked up. A user is registered through RegisterUser with
 * the authorized mobile number as both name and phone. The user is then linked to the merchant in
 * a second save, and the authorization is marked Completed.
 */
using System.Linq;
using Common.Constants;
using Common.Exceptions;
using Common.Message.MoMoPayManagement;
using Common.Message.UserMessages;
using SOLRANEX.DBHelper;
using SOLRANEX.UserManagement;

namespace Framework.Core
{
    /// <summary>
    /// The account of a merchant whose MoMo Pay number MoMo Pay authorized (MoMoPayRegister and its callback): a merchant user named by
    /// the number with the password given, made as RegisterUser makes a user; the authorization is used once
    /// </summary>
    public class MOMOPayRegisterAccountService : MerchantAppOperationBase<AccountRegisterReq, AccountRegisterRes>
    {
        protected override bool WithoutTerminal { get { return true; } }

        protected override void CheckRequiredFields(AccountRegisterReq requestParameter)
        {
            Require(requestParameter.ReferenceId, "ReferenceId");
            Require(requestParameter.Password, MwServerConstants.Password);
        }

        protected override void ExecuteInternal(AccountRegisterReq requestParameter, AccountRegisterRes responseParameter)
        {
            // Checked before the authorization is read, so a mismatch leaves it unused;
            // ConfirmPassword is not a required field, so a missing one fails here.
            if (requestParameter.Password != requestParameter.ConfirmPassword)
            {
                throw new SOLRANEXBusinessException(UserModuleConstants.PasswordsNotMatched);
            }
            // Looks the authorization up by reference id, the AuthorizeMerchantInfo callback type
            // and the Success status.
            var authorized = MoMoPayAuthorization.Authorized(requestParameter.ReferenceId, MOMOPayConstants.MOMOPayCallBackType.AuthorizeMerchantInfo, MOMOPayConstants.MOMOPayCallBackStatus.Success);
            var merchant = MerchantDBHelper.GetMerchant(authorized.MerchantRefId.GetValueOrDefault());
            // AllowAnonymous lets RegisterUser run without a signed-in caller; the full name falls
            // back to the merchant's name.
            var registered = new RegisterUser { AllowAnonymous = true }.ExecuteOperation(new RegisterUserReq
            {
                UserName = authorized.MobileNumber,
                Password = requestParameter.Password,
                UserRole = SystemUserType.Merchant.ToString(),
                BankId = merchant.BankId,
                FullName = requestParameter.FullName ?? merchant.MerchantName,
                Email = requestParameter.Email,
                Phone = authorized.MobileNumber,
                NotificationMethod = (int)NotificationMethodType.Sms
            });
            if (registered.Success != Framework.Definitions.SuccessEnum.Success)
            {
                // Passes on RegisterUser's first error, or InvalidRequest when it gives none.
                throw new SOLRANEXBusinessException(registered.Errors?.FirstOrDefault() ?? MwServerConstants.InvalidRequest);
            }
            var user = UserProfileDBHelper.GetUserProfile(registered.UserId);
            // The merchant link is set on the stored profile after registration, in a separate
            // save.
            user.MerchantRefId = merchant.MerchantRefId;
            UserProfileDBHelper.SaveUserProfile(user);
            // Set to Completed, so the authorization no longer has the Success status that the
            // lookup above asks for.
            authorized.CallBackStatus = (int)MOMOPayConstants.MOMOPayCallBackStatus.Completed;
            MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(authorized);
            responseParameter.UserName = user.UserName;
            responseParameter.MerchantId = merchant.MerchantId.ToString("0");
            responseParameter.Success = true;
        }
    }
}
