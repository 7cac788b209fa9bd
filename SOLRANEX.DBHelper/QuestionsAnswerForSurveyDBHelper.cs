/*
 * Reads, adds and removes the answers kept for survey questions, one SQL statement per call. A
 * question's answers come back ordered by Id, and a saved answer takes the id that the insert
 * returns.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class QuestionsAnswerForSurveyDBHelper
    {
        public static List<QuestionsAnswerForSurvey> GetQuestionsAnswerForSurveyByQuestionsForSurveyId(long questionsForSurveyId)
        {
            return DataAccess.Query<QuestionsAnswerForSurvey>("SELECT * FROM \"QuestionsAnswerForSurvey\" WHERE \"QuestionsForSurveyId\" = @questionsForSurveyId ORDER BY \"Id\"",
                new { questionsForSurveyId });
        }

        public static void SaveQuestionsAnswerForSurvey(QuestionsAnswerForSurvey answer)
        {
            // The value returned by the insert becomes the answer's Id, so the caller's object
            // carries it after the call.
            answer.Id = DataAccess.Insert(answer, "Id");
        }

        public static void DeleteQuestionsAnswerForSurvey(long id)
        {
            DataAccess.Execute("DELETE FROM \"QuestionsAnswerForSurvey\" WHERE \"Id\" = @id", new { id });
        }
    }
}
