/*
 * Returns survey-question links, optionally narrowed to one survey. The non-generic class binds
 * the concrete message types, and Execute passes the request's SurveyId to SurveyQuestionsDBHelper
 * and stores the list on the response before flagging success.
 */
using SOLRANEX.DBHelper;
using Framework.Core;
using Framework.Definitions;
using Framework.Definitions.Transform;
using Common.Message.SurveyMessages;

namespace SOLRANEX.SurveyManagement
{
    public class FetchAllSurveyQuestions: FetchAllSurveyQuestions<FetchAllSurveyQuestionsReq, FetchAllSurveyQuestionsRes>
    { }

    public class FetchAllSurveyQuestions<T, R> : TransformOperationBase<T, R>
        where T : FetchAllSurveyQuestionsReq, new()
        where R : FetchAllSurveyQuestionsRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            FetchAllSurveyQuestionsRes res = (FetchAllSurveyQuestionsRes)responseParameter;
            // A null SurveyId is passed on as null, and any other value goes through as a long.
            res.SurveyQuestions = SurveyQuestionsDBHelper.GetAllSurveyQuestions(requestParameter.SurveyId == null ? null : (long?)requestParameter.SurveyId.GetValueOrDefault());
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
