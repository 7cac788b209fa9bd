using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class UserProfileSurveysAnswerDBHelper
    {
        public static long SaveUserProfileSurveysAnswer(UserProfileSurveysAnswer answer)
        {
            return DataAccess.Insert(answer, "Id");
        }

        /// <summary>
        /// The user answered the newest active survey (the one whose questions SurveyDBHelper.GetLastSurveyQuestions reads)
        /// </summary>
        public static bool HasAnsweredLastSurvey(long userId)
        {
            return DataAccess.QueryFirst<bool>("SELECT EXISTS (SELECT 1 FROM \"UserProfileSurveysAnswer\" WHERE \"UserId\" = @userId " +
                "AND \"SurveyId\" = (SELECT max(\"Id\") FROM \"Survey\" WHERE \"IsActive\"))", new { userId });
        }
    }
}
