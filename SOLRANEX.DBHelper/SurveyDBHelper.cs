using System.Collections.Generic;
using Common.DbPropertyLayer;
using Common.Message.SurveyMessages;

namespace SOLRANEX.DBHelper
{
    public static class SurveyDBHelper
    {
        public static Survey GetSurvey(long id)
        {
            return DataAccess.QueryFirst<Survey>("SELECT * FROM \"Survey\" WHERE \"Id\" = @id", new { id });
        }

        /// <summary>
        /// Adds the survey, or updates it where it has an id; returns the id
        /// </summary>
        public static long SaveSurvey(Survey survey)
        {
            if (survey.Id <= 0)
            {
                survey.CreateDate = System.DateTime.Now;
            }
            return DataAccess.Save(survey, "Id", "CreateDate", "TotalCount");
        }

        /// <summary>
        /// The surveys whose title holds the text asked and of the state asked (each may be left out), newest first, one page
        /// of them, each row carrying the count of all that were found
        /// </summary>
        public static List<Survey> SearchSurvey(SearchSurveyReq request)
        {
            return DataAccess.Query<Survey>(
                "SELECT *, count(*) OVER ()::int AS \"TotalCount\" FROM (SELECT * FROM \"Survey\") s WHERE (@title::text IS NULL OR \"Title\" ILIKE '%' || @title::text || '%') " +
                "AND (@active::boolean IS NULL OR \"IsActive\" = @active::boolean) ORDER BY \"Id\" DESC OFFSET @start LIMIT @length::int",
                new { title = request.Title, active = request.IsActive, start = request.DisplayStart, length = request.DisplayLength > 0 ? request.DisplayLength : (int?)null });
        }

        /// <summary>
        /// The questions, in order, with their answers, of the newest active survey
        /// </summary>
        public static List<SurveyQuestionsResponse> GetLastSurveyQuestions()
        {
            return DataAccess.Query<SurveyQuestionsResponse>("SELECT sq.\"SurveyId\", sq.\"Id\" AS \"SurveyQuestionId\", q.\"QuestionTitle\", q.\"QuestionTitleAr\", q.\"QuestionType\", " +
                "a.\"Id\" AS \"QuestionsAnswerId\", a.\"QuestionAnswer\", a.\"QuestionAnswerAR\" FROM \"SurveyQuestion\" sq " +
                "JOIN \"QuestionsForSurvey\" q ON q.\"Id\" = sq.\"QuestionId\" LEFT JOIN \"QuestionsAnswerForSurvey\" a ON a.\"QuestionsForSurveyId\" = q.\"Id\" " +
                "WHERE sq.\"SurveyId\" = (SELECT max(\"Id\") FROM \"Survey\" WHERE \"IsActive\") ORDER BY sq.\"QuestionOrder\", a.\"Id\"");
        }

        /// <summary>
        /// The questions, with their answers, of the survey that asks the survey question
        /// </summary>
        public static List<SurveyQuestionsResponse> GetSurveyQuestionsBySurveyQuestionId(long surveyQuestionId)
        {
            return DataAccess.Query<SurveyQuestionsResponse>("SELECT sq.\"SurveyId\", sq.\"Id\" AS \"SurveyQuestionId\", q.\"QuestionTitle\", q.\"QuestionTitleAr\", q.\"QuestionType\", " +
                "a.\"Id\" AS \"QuestionsAnswerId\", a.\"QuestionAnswer\", a.\"QuestionAnswerAR\" FROM \"SurveyQuestion\" sq " +
                "JOIN \"QuestionsForSurvey\" q ON q.\"Id\" = sq.\"QuestionId\" LEFT JOIN \"QuestionsAnswerForSurvey\" a ON a.\"QuestionsForSurveyId\" = q.\"Id\" " +
                "WHERE sq.\"SurveyId\" = (SELECT \"SurveyId\" FROM \"SurveyQuestion\" WHERE \"Id\" = @surveyQuestionId) ORDER BY sq.\"QuestionOrder\", a.\"Id\"",
                new { surveyQuestionId });
        }
    }
}
