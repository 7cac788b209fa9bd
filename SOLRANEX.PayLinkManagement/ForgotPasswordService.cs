/*
 * Routes a merchant-app password reset to one of two user-management operations, chosen by whether
 * the request carries an OTP code, and copies their answers into the pay-link response. Both inner
 * answers pass through ThrowOnErrors, so a failed step ends the request with the inner error
 * rather than a partial success.
 */
using System.Linq;
using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using Common.Message.UserMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.UserManagement;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// A user who forgot its password: without an OTP it is sent one (ForgotPasswordTrialsService, for the user name and its mobile);
    /// with the OTP its password is reset and the new one sent to it (CheckForgotPasswordOtpService)
    /// </summary>
    public class ForgotPasswordService : MerchantAppOperationBase<ForgotPasswordReq, ForgotPasswordRes>
    {
        protected override bool WithoutTerminal { get { return true; } }

        protected override void CheckRequiredFields(ForgotPasswordReq requestParameter)
        {
            Require(requestParameter.UserName, MwServerConstants.UserName);
            // The mobile is needed only to request the OTP; once a code is given, the user name
            // and code alone identify the reset.
            if (!requestParameter.OtpCode.HasValue)
            {
                Require(requestParameter.MobileNumber, MwServerConstants.MobileNumber);
            }
        }

        protected override void ExecuteInternal(ForgotPasswordReq requestParameter, ForgotPasswordRes responseParameter)
        {
            if (!requestParameter.OtpCode.HasValue)
            {
                var sent = new ForgotPasswordTrialsService().ExecuteOperation(new ForgotPasswordTrialsReq
                {
                    UserName = requestParameter.UserName,
                    UserMobileNumber = requestParameter.MobileNumber,
                    DateTimeCreated = requestParameter.DateTimeLocalTrxn
                });
                ThrowOnErrors(sent);
                responseParameter.HaveOTP = sent.HaveOTP;
                responseParameter.VerificationMethod = sent.VerificationMethod;
                responseParameter.VerificationCodeExpiryTime = sent.VerificationCodeExpiryTime;
            }
            else
            {
                var reset = new CheckForgotPasswordOtpService().ExecuteOperation(new CheckForgotPasswordOtpReq
                {
                    UserName = requestParameter.UserName,
                    OtpCode = requestParameter.OtpCode.Value
                });
                ThrowOnErrors(reset);
                // Taken from the inner operation's own flag, separately from its Success, which
                // ThrowOnErrors has already checked.
                responseParameter.IsPasswordSent = reset.OpertionSuccess;
            }
            responseParameter.Success = true;
        }

        private static void ThrowOnErrors(ResponseBase answer)
        {
            if (answer.Success != SuccessEnum.Success)
            {
                // A null or empty error list yields null here, so InvalidRequest is thrown
                // instead.
                throw new SOLRANEXBusinessException(answer.Errors?.FirstOrDefault() ?? MwServerConstants.InvalidRequest);
            }
        }
    }
}
