using System.Collections.Generic;
using Common.DbPropertyLayer;
using Common.Message.SurveyMessages;

namespace SOLRANEX.DBHelper
{
    public static class QuestionsForSurveyDBHelper
    {
        public static QuestionsForSurvey GetQuestionsForSurvey(long id)
        {
            return DataAccess.QueryFirst<QuestionsForSurvey>("SELECT * FROM \"QuestionsForSurvey\" WHERE \"Id\" = @id", new { id });
        }

        public static List<QuestionsForSurvey> GetAllQuestionsForSurvey()
        {
            return DataAccess.Query<QuestionsForSurvey>("SELECT * FROM \"QuestionsForSurvey\" ORDER BY \"Id\"");
        }

        /// <summary>
        /// Adds the question, or updates it where it has an id; returns the id
        /// </summary>
        public static long SaveQuestionsForSurvey(QuestionsForSurvey question)
        {
            return DataAccess.Save(question, "Id", "TotalCount");
        }

        /// <summary>
        /// The questions whose title (English or Arabic) holds the text asked, one page of them, each row carrying the count of all found
        /// </summary>
        public static List<QuestionsForSurvey> SearchQuestionsForSurvey(SearchQuestionsForSurveyReq request)
        {
            return DataAccess.Query<QuestionsForSurvey>(
                "SELECT *, count(*) OVER ()::int AS \"TotalCount\" FROM (SELECT * FROM \"QuestionsForSurvey\") q WHERE @title::text IS NULL " +
                "OR \"QuestionTitle\" ILIKE '%' || @title::text || '%' OR \"QuestionTitleAr\" ILIKE '%' || @title::text || '%' ORDER BY \"Id\" DESC OFFSET @start LIMIT @length::int",
                new { title = request.QuestionTitle, start = request.DisplayStart, length = request.DisplayLength > 0 ? request.DisplayLength : (int?)null });
        }
    }
}
