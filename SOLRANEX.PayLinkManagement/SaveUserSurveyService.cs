using Common.Message.CubeMessages.PayLink;
using Common.Message.SurveyManagement;
using Framework.Core;
using SOLRANEX.SurveyManagement;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// The signed-in user's answers to the survey's questions (those Login answers), saved by SaveUserSurvey
    /// </summary>
    public class SaveUserSurveyService : MerchantAppOperationBase<SaveUserSurveyReq, SaveUserSurveyRes>
    {
        protected override bool RequiresUser { get { return true; } }

        protected override void ExecuteInternal(SaveUserSurveyReq requestParameter, SaveUserSurveyRes responseParameter)
        {
            // The profile id comes from the signed-in user, never from the request, so answers are
            // always stored against the caller.
            new SaveUserSurvey().ExecuteOperation(new SaveUserSurveyRequest { UserProfileId = RequestUser.UserId, AnswerQuestions = requestParameter.AnswerQuestions });
            responseParameter.Success = true;
        }
    }
}
