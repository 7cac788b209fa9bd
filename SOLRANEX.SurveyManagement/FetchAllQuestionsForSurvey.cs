/*
 * Loads every question available for surveys through QuestionsForSurveyDBHelper and returns them
 * in the response. The non-generic class fixes the request and response types, and Execute fills
 * the supplied response object and marks it successful without reading the request.
 */
using SOLRANEX.DBHelper;
using Framework.Core;
using Framework.Definitions;
using Framework.Definitions.Transform;
using Common.Message.SurveyMessages;

namespace SOLRANEX.SurveyManagement
{
    public class FetchAllQuestionsForSurvey: FetchAllQuestionsForSurvey<FetchAllQuestionsForSurveyReq, FetchAllQuestionsForSurveyRes>
    { }

    public class FetchAllQuestionsForSurvey<T, R> : TransformOperationBase<T, R>
        where T : FetchAllQuestionsForSurveyReq, new()
        where R : FetchAllQuestionsForSurveyRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.QuestionForSurvey = QuestionsForSurveyDBHelper.GetAllQuestionsForSurvey();
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
