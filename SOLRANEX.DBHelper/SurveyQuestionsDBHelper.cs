/*
 * Lists, saves and deletes the links between surveys and their questions, either one link at a
 * time or all of a survey's links at once.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class SurveyQuestionsDBHelper
    {
        /// <summary>
        /// The questions of the survey (of all surveys where none is asked), in order
        /// </summary>
        public static List<SurveyQuestion> GetAllSurveyQuestions(long? surveyId)
        {
            // A null surveyId makes the first test true, so every row comes back, grouped by
            // survey and then in question order.
            return DataAccess.Query<SurveyQuestion>("SELECT * FROM \"SurveyQuestion\" WHERE @surveyId::bigint IS NULL OR \"SurveyId\" = @surveyId::bigint " +
                "ORDER BY \"SurveyId\", \"QuestionOrder\"", new { surveyId });
        }

        public static void SaveSurveyQuestions(SurveyQuestion surveyQuestion)
        {
            surveyQuestion.Id = DataAccess.Save(surveyQuestion, "Id");
        }

        public static void DeleteSurveyQuestions(long id)
        {
            DataAccess.Execute("DELETE FROM \"SurveyQuestion\" WHERE \"Id\" = @id", new { id });
        }

        public static void DeleteSurveyQuestionsBySurveyId(long surveyId)
        {
            // Removes all of the survey's question links in one statement.
            DataAccess.Execute("DELETE FROM \"SurveyQuestion\" WHERE \"SurveyId\" = @surveyId", new { surveyId });
        }
    }
}
