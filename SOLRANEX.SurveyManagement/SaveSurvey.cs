/*
 * Saves a survey through SurveyDBHelper, returns the id it reports on the response and marks the
 * call successful. The non-generic class binds SaveSurveyReq and SaveSurveyRes.
 */
using Framework.Core;
using Framework.Definitions;
using Framework.Definitions.Transform;
using Common.Message.SurveyMessages;
using SOLRANEX.DBHelper;

namespace SOLRANEX.SurveyManagement
{
    public class SaveSurvey : SaveSurvey<SaveSurveyReq, SaveSurveyRes>
    { }
    public class SaveSurvey<T, R> : TransformOperationBase<T, R>
        where T : SaveSurveyReq, new()
        where R : SaveSurveyRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.Id = SurveyDBHelper.SaveSurvey(requestParameter.Survey);
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
