/*
 * Loads one survey question together with its answer options. Execute uses the request's Id twice:
 * once to fetch the question itself and once to fetch the answers whose parent question has that
 * id, so both response fields describe the same question.
 */
using SOLRANEX.DBHelper;
using Framework.Core;
using Framework.Definitions;
using Framework.Definitions.Transform;
using Common.Message.SurveyMessages;

namespace SOLRANEX.SurveyManagement
{
    public class FetchQuestionsForSurvey: FetchQuestionsForSurvey<FetchQuestionsForSurveyReq, FetchQuestionsForSurveyRes>
    { }

    public class FetchQuestionsForSurvey<T, R> : TransformOperationBase<T, R>
        where T : FetchQuestionsForSurveyReq, new()
        where R : FetchQuestionsForSurveyRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.QuestionForSurvey = QuestionsForSurveyDBHelper.GetQuestionsForSurvey((long)requestParameter.Id);
            responseParameter.QuestionsAnswerForSurvey = QuestionsAnswerForSurveyDBHelper.GetQuestionsAnswerForSurveyByQuestionsForSurveyId((long)requestParameter.Id);
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
