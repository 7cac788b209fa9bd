using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using SOLRANEX.DBHelper;
using SOLRANEX.SurveyManagement;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// A merchant user signs in to the merchant app (MerchantAppSession): it is answered its API token and secure-hash key, the merchant
    /// and terminal its requests name (its own terminal, else the merchant's first), and the newest survey's questions
    /// (SurveyQuestions) while it has not answered that survey
    /// </summary>
    public class LoginService : MerchantAppOperationBase<LoginReq, LoginRes>
    {
        /// <summary>
        /// The sign-in request names no terminal of its own. The lines below pick one from the user
        /// and fill it in before it is checked.
        /// </summary>
        protected override bool WithoutTerminal { get { return true; } }

        protected override void CheckRequiredFields(LoginReq requestParameter)
        {
            Require(requestParameter.UserName, MwServerConstants.UserName);
            Require(requestParameter.Password, MwServerConstants.Password);
        }

        protected override void ExecuteInternal(LoginReq requestParameter, LoginRes responseParameter)
        {
            var user = MerchantAppSession.SignIn(requestParameter.UserName, requestParameter.Password, clientIpAddress);
            // A user with no MerchantRefId reads merchant 0 here.
            var merchant = MerchantDBHelper.GetMerchant(user.MerchantRefId.GetValueOrDefault());
            // The user's own terminal comes first, else the merchant's default one. Finding
            // neither ends the sign-in with TerminalNotExistsError.
            var terminal = user.TerminalNodeId.HasValue ? TerminalDBHelper.GetTerminal(user.TerminalNodeId.Value) : TerminalDBHelper.GetOneDefaultTerminalByMerchantRefId(merchant.MerchantRefId);
            if (terminal == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.TerminalNotExistsError);
            }
            // the merchant and terminal that the app's requests name are checked as the requests' are
            requestParameter.MerchantId = merchant.MerchantId.ToString("0");
            requestParameter.TerminalId = terminal.TerminalId.ToString("0");
            // This runs only after both ids are written, so it checks the merchant and terminal
            // chosen here and fills bankId.
            ValidateTerminalWithMerchant(requestParameter, out bankId);

            // The push token is stored only when one is sent. A blank one keeps the stored value.
            if (!string.IsNullOrWhiteSpace(requestParameter.FBToken))
            {
                user.FBToken = requestParameter.FBToken;
                UserProfileDBHelper.SaveUserProfile(user);
            }
            string secureHashKey;
            System.DateTime expireTime;
            // The secure-hash key and the expiry come back through the out parameters, along with
            // the token.
            responseParameter.AuthToken = MerchantAppSession.IssueToken(user, out secureHashKey, out expireTime);
            responseParameter.SecureHashKey = secureHashKey;
            responseParameter.AuthTokenExpireTime = expireTime;
            responseParameter.UserName = user.UserName;
            responseParameter.FullName = user.FullName;
            responseParameter.UserType = user.UserType;
            responseParameter.ForceChangePassword = user.ForceChangePassword;
            responseParameter.MerchantId = requestParameter.MerchantId;
            responseParameter.MerchantName = requestMerchant.MerchantName;
            responseParameter.TerminalId = requestParameter.TerminalId;
            // SurveyQuestions stays unset once the user has answered the newest survey.
            if (!UserProfileSurveysAnswerDBHelper.HasAnsweredLastSurvey(user.UserId))
            {
                responseParameter.SurveyQuestions = new SurveyQuestions().ExecuteOperation(new Common.Message.SurveyManagement.SurveyQuestionsReq()).Questions;
            }
            responseParameter.Success = true;
        }
    }
}
