/*
 * Answers whether a MoMo Pay account's API token is still valid and, when it is, its expiry and
 * merchant id. The request is anonymous and needs only the token.
 */
using System;
using Common.Constants;
using Common.Message.MoMoPayManagement;
using SOLRANEX.DBHelper;

namespace Framework.Core
{
    /// <summary>
    /// Whether a MoMo Pay account's token (MOMOPayLogin) is still valid, until when, and whose merchant's it is
    /// </summary>
    public class MOMOPayCheckTokenService : MerchantAppOperationBase<CheckTokenReq, CheckTokenRes>
    {
        protected override bool WithoutTerminal { get { return true; } }

        protected override void CheckRequiredFields(CheckTokenReq requestParameter)
        {
            Require(requestParameter.Token, "Token");
        }

        protected override void ExecuteInternal(CheckTokenReq requestParameter, CheckTokenRes responseParameter)
        {
            var user = UserProfileDBHelper.GetUserProfileByApiAuthToken(requestParameter.Token);
            // Valid means that a user holds the token and the token has not expired as of the
            // current local time; an unknown token answers false, not an error.
            responseParameter.IsValid = user != null && !UserProfileDBHelper.IsUserApiTokenExpired(user.UserId, DateTime.Now);
            if (responseParameter.IsValid)
            {
                responseParameter.TokenExpiryDate = user.ApiAuthTokenExpireTime;
                // The merchant id is formatted with no decimals and stays null when the user's
                // merchant is not found.
                responseParameter.MerchantId = MerchantDBHelper.GetMerchant(user.MerchantRefId.GetValueOrDefault())?.MerchantId.ToString("0");
            }
            responseParameter.Success = true;
        }
    }
}
