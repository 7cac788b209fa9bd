/*
 * Signs a MoMo Pay account in through the merchant app's sign-in. It then checks that the user's
 * merchant is a MoMo Pay merchant with an account id, and stores a new push token when one is
 * sent. Last, it issues a fresh API token and secure-hash key and answers them with the merchant
 * and its default terminal.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.MoMoPayManagement;
using SOLRANEX.DBHelper;

namespace Framework.Core
{
    /// <summary>
    /// A MoMo Pay merchant's account (MoMoPayRegisterAccount) signs in as the merchant app's users do (MerchantAppSession): it is answered
    /// its token, secure-hash key, merchant and terminal
    /// </summary>
    public class MOMOPayLoginAccountService : MerchantAppOperationBase<AccountLoginReq, AccountLoginRes>
    {
        protected override bool WithoutTerminal { get { return true; } }

        protected override void CheckRequiredFields(AccountLoginReq requestParameter)
        {
            Require(requestParameter.UserName, MwServerConstants.UserName);
            Require(requestParameter.Password, MwServerConstants.Password);
        }

        protected override void ExecuteInternal(AccountLoginReq requestParameter, AccountLoginRes responseParameter)
        {
            // SignIn throws on a failed sign-in, so the steps below run only for a signed-in user.
            var user = MerchantAppSession.SignIn(requestParameter.UserName, requestParameter.Password, clientIpAddress);
            var merchant = MerchantDBHelper.GetMerchant(user.MerchantRefId.GetValueOrDefault());
            // A correct name and password are still refused when the user's merchant is missing,
            // is not MoMo Pay, or has no MoMo Pay account id.
            if (merchant == null || !merchant.IsMoMoPay || !merchant.MomoPayAccountId.HasValue)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidMomoPayData);
            }
            // Only a non-blank FBToken replaces the stored one; when none is sent, the profile is
            // not saved again.
            if (!string.IsNullOrWhiteSpace(requestParameter.FBToken))
            {
                user.FBToken = requestParameter.FBToken;
                UserProfileDBHelper.SaveUserProfile(user);
            }
            string secureHashKey;
            System.DateTime expireTime;
            // Each sign-in issues a new token and key through IssueToken, which also gives their
            // expiry time.
            responseParameter.Token = MerchantAppSession.IssueToken(user, out secureHashKey, out expireTime);
            responseParameter.SecureHashKey = secureHashKey;
            responseParameter.TokenExpiryDate = expireTime;
            responseParameter.MerchantId = merchant.MerchantId.ToString("0");
            responseParameter.MerchantName = merchant.MerchantName;
            // TerminalId stays null when the merchant has no default terminal.
            responseParameter.TerminalId = TerminalDBHelper.GetOneDefaultTerminalByMerchantRefId(merchant.MerchantRefId)?.TerminalId.ToString("0");
            responseParameter.Success = true;
        }
    }
}
